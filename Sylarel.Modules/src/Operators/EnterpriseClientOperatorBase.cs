/*
 * Serves as the base for the enterprise client operators and supplies what they share. Members are
 * one lazily created static SylarelDataTransfer, the provider GUID, a version string and a GUID
 * that falls back to the type name. A UI style is built on first access from default colours.
 */
using System.Drawing;
using ZenbeRex.DataTransfer;
using Sylarel.Workflow;
using Sylarel.Modules.src.Utils;

namespace Sylarel.Modules.src.Operators
{
    public abstract class EnterpriseClientOperatorBase : SylarelOperator
    {
        private string _version = "6.0.0.0";
		private string _guid = string.Empty;
        private Color _defaultIconColor = Color.Empty;
		private Color _defaultBackColor = Color.Empty;
        private Color _foreColor = Color.White;

        /// <summary>
        /// One instance serves every subclass and every operator object. Settings one operator
        /// writes are what the next user of CvsDataTransfer sees.
        /// </summary>
        private static SylarelDataTransfer _cvsDataTransfer = null;
        public static SylarelDataTransfer CvsDataTransfer
        {
            get
            {
                if (_cvsDataTransfer == null)
                {
                    _cvsDataTransfer = new SylarelDataTransfer();
                }

                return _cvsDataTransfer;
            }
        }

        /// <summary>
        /// Always returns the provider's constant, and the setter ignores its value. Every operator
        /// is tied to EnterpriseClientOperatorProvider.
        /// </summary>
        public override string ProviderGUID
		{
            get
            {
                #region !EnterpriseClient Veri Aktarım Plugin'i !Custom  
                return EnterpriseClientOperatorProvider._Guid;
                #endregion
            }
            set { ; }
        }

        public override string Version
        {
			get { return _version; }
			set { _version = value; }
        }

        public override string GUID
        {
            get 
			{ 
				// An empty GUID falls back to the full type name, unless a subclass sets its own,
				// as CheckOutOperator does.
				if (string.IsNullOrEmpty(_guid))
				{
                    _guid = GetType().FullName;
				}
				
				return _guid; 
			}
			set { _guid = value; }
        }


        public Color DefaultIconColor
        {
            get
            {
                // Color.Empty acts as "unset". Assigning Color.Empty brings LightSlateGray back on
                // the next read.
                if (_defaultIconColor.IsEmpty)
                {
                    _defaultIconColor = Color.LightSlateGray;
                }

                return _defaultIconColor;
            }
            set { _defaultIconColor = value; }
        }

        public Color DefaultBackColor
        {
            get
            {
                // Color.Empty is replaced by LightCoral, the same way the icon colour falls back.
                if (_defaultBackColor.IsEmpty)
                {
                    _defaultBackColor = Color.LightCoral;
                }

                return _defaultBackColor;
            }
            set { _defaultBackColor = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        private ISylarelOperatorUIStyle _style = null;
        /// <summary>
        /// The style is created once, from the colours current at first access. Later changes to
        /// the colour properties do not reach an existing style.
        /// </summary>
        public override ISylarelOperatorUIStyle Style
        {
            get
            {
                if (_style == null)
                {
					Color iconColor = DefaultIconColor;
					Color backColor = DefaultBackColor;

                    _style = SylarelWorkflowFactory._Create_ISylarelOperatorUIStyle_OperatorStyle(string.Empty, iconColor);
                    // Colours are stored on the style as ARGB integers.
                    _style.ForeColor = ForeColor.ToArgb();
                    _style.BackColor = backColor.ToArgb();
                }
                
				return _style;
            }
            set { _style = value; }
        }
    }
}
