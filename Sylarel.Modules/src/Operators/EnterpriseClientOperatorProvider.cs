/*
 * Groups the enterprise client operators into one provider and registers it with the workflow
 * manager. It reports a localized caption and a single void data type. It creates its three
 * operators once, on first access to Operators.
 */
using System;
using Sylarel.Workflow;
using Sylarel.Modules.src.Utils;
using MultiLang;

namespace Sylarel.Modules.src.Operators
{
    public class EnterpriseClientOperatorProvider : ISylarelOperatorProvider
    {
        /// <summary>
        /// EnterpriseClientOperatorBase.ProviderGUID returns this value, which links every derived
        /// operator to this provider.
        /// </summary>
        internal const string _Guid = "{7E01F57F-A6F2-411B-B405-571F49D7016C}";

        public string Caption
        {
            get
            {
                return ml.ml_string(20, "Sylarel Enterprise Client Operatörleri");


            }
        }

         private ISylarelDataTypeCollection _dataTypes = null;
        /// <summary>
        /// Built on first read with a single void data type at version 1.0.0.0.
        /// </summary>
        public ISylarelDataTypeCollection DataTypes
        {
            get
            {
                if (_dataTypes == null)
                {
                    _dataTypes = SylarelWorkflowFactory._Create_ISylarelDataTypeCollection();
                    _dataTypes.Add(SylarelWorkflowFactory._Create_ISylarelDataType(EntClUtils.SylarelDataType.SYLAREL_VOID_DATATYPE
                        , "1.0.0.0", null));
                }

                return _dataTypes;
            }
        }

        public string GUID
        {
            get { return _Guid; }
        }

        private ISylarelOperatorCollection _operators = null;
        /// <summary>
        /// The three operators are created on first read. Later reads return the same instances.
        /// </summary>
        public ISylarelOperatorCollection Operators
        {
            get
            {
                if (_operators == null)
                {
                    _operators = SylarelWorkflowFactory._Create_ISylarelOperatorCollection();
                    _operators.Add(new CheckOutOperator());
                    _operators.Add(new CheckInOperator());
                    _operators.Add(new SelectGeometryOperator());
                }

                return _operators;
            }
        }

        /// <summary>
        /// Each call builds a new provider instance and hands it to the workflow manager.
        /// </summary>
        public static void Register()
        {
            ISylarelOperatorProvider provider = new EnterpriseClientOperatorProvider();

            SylarelWorkflowFactory._WorkflowManager.RegisterOperatorProvider(provider);
        }
    }
}
