/*
 * Provides a workflow operator that downloads server data for the geometry found in its input
 * spatial table. The constructor declares one spatial-table input and a set of variables. The
 * server and project variables carry change handlers that log in and refill the static project and
 * template lists read by their combo editors. Run copies the variable values into the shared
 * CvsDataTransfer settings, takes the first row's geometry and passes everything to
 * ClientOperations.DoCheckout. The _eventFireActive flag lets LoadFrom restore saved values
 * without the handlers running.
 */
using System;
using Sylarel.Interop;
using Sylarel.Interop.Extensions.BDialog;
using Sylarel.Modules.src.Operators.CustomEditors;
using Sylarel.Modules.src.Utils;
using Sylarel.Workflow;
using Sylarel.Workflow.Variables;
using Login.Authentication;
using ZenbeRex.DataTransfer;
using Sylarel.Data;
using ZenbeRex.DataTransfer.src;
using Sylarel.Workflow.Manager;
using AuthorizationManager.NCAuth;
using DevExpress.XtraEditors;
using System.IO;
using System.Resources;
using static Sylarel.Modules.src.Utils.EntClUtils;
using MultiLang;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// Operator instances share the static CvsDataTransfer and the static CmbProject and
    /// CmbTemplate lists. Whichever handler or Run call executes last decides their contents.
    /// </summary>
    internal class CheckOutOperator : EnterpriseClientOperatorBase
    {
        /// <summary>
        /// Holds the folder picked through the button. Run uses it only if that directory exists on
        /// disk.
        /// </summary>
        private ButtonVariable _inComingDirectory;

        /// <summary>
        /// Assigned to GUID in the constructor. This replaces the base class fallback, which is the
        /// type's full name.
        /// </summary>
        private const string _guid = "{E9562086-E30A-4D29-BF8C-64171E08C253}";

        private ISylarelVariable _service;

        private ISylarelVariable _workspaceName;

        private ISylarelVariable _projectName;

        private ISylarelVariable _templateName;

        private ISylarelVariable _createVersion;

        /// <summary>
        /// Created hidden with empty defaults and added to Variables like the others.
        /// </summary>
        private SylarelVariable _sessionID;

        private ISylarelVariable _autoConfirmForInfoDialogs;

        private ISylarelVariable _checkoutVersionName;

        private ISylarelVariable _sozelFiltre;


        /// <summary>
        /// Gates both change handlers. It is false only while LoadFrom runs, and while it is false
        /// the handlers skip their bodies entirely.
        /// </summary>
        private bool _eventFireActive = true;

        private ISylarelVariable _allowOneToManyRelationship;

      


        #region CheckOutOperator Constructor
        /// <summary>
        /// Operatörle ile ilgili tanımlamaların yapıldığı constructor metodudur.
        /// </summary>
        public CheckOutOperator()
        {
            // The caption is built as category text, a slash, then the operator name.
            Style.Caption = ml.ml_string(20, "Sylarel Enterprise Client Operatörleri") + "/" + 
                ml.ml_string(122, "Netgis Server'dan Veri İndir");
            Style.Description = ml.ml_string(31, "Seçilen geometrideki verilerin sunucudan indirilmesini sağlar.");
            // Comment is given the same localized text as Description.
            Style.Comment = ml.ml_string(31, "Seçilen geometrideki verilerin sunucudan indirilmesini sağlar.");

            GUID = _guid;
            //
            // Operator'un Input'unun tanımlanması
            //
            Inputs.Add(SylarelWorkflowFactory._Create_ISylarelOperatorInput(SylarelDataType.SYLAREL_SPATIAL_TABLE
                , "", 0, 1));
            //Dizin seçme işlemi butonu
            _inComingDirectory = new ButtonVariable(ml.ml_string(158, "Verilerin İndirileceği Dizin"), ml.ml_string(159, "Sunucudan indirilen veriler için konum belirtin.") + ml.ml_string(160, "İndirilen veriler belirttiğiniz dizine kopyalanır.") + ml.ml_string(161, "Dizin girilmez/hatalı ise ön tanımlı dizinler kullanılacaktır."), "", default(VariableAttibutes), VariableType.vtStringList, false, "", null);
            // Clicking the button opens a folder picker, and the chosen path becomes this
            // variable's value.
            _inComingDirectory.ButtonClicked += _inComingDirectory_ButtonClicked;
            Variables.Add(_inComingDirectory);

            // The server variable is edited through CmbService. Any change calls
            // ServiceVarChanged, which reloads the project list.
            _service = SylarelWorkflowFactory._Create_ISylarelVariable(ml.ml_string(36, "Sunucu")
                , VariableType.vtStringList, ml.ml_string(37, "Bağlanılacak sunucunun adres bilgisini giriniz.")
                , null, typeof(CmbService).AssemblyQualifiedName, "ItemsText="
                , VariableAttibutes.EnterpriseVariable, ServiceVarChanged);
            Variables.Add(_service);

            // This variable is hidden and has an empty change callback. Run never reads it.
            _workspaceName = SylarelWorkflowFactory._Create_ISylarelVariable("Don't use"
                                                , VariableType.vtStringList, "Workspace ismini giriniz.", null
                                                , null, "ItemsText=", VariableAttibutes.EnterpriseVariableNotShow
                                                , delegate             // Enterprise operatörleri için default ataması
                                                {
                                                });
            Variables.Add(_workspaceName);

            // The project variable uses CmbProject. ProjectNameVarChanged reloads the template
            // list for the chosen project.
            _projectName = SylarelWorkflowFactory._Create_ISylarelVariable(ml.ml_string(40, "Proje")
                                                , VariableType.vtStringList, ml.ml_string(39, "Düzenleme yapılacak olan projeyi seçiniz."), null
                                                , typeof(CmbProject).AssemblyQualifiedName, "ItemsText=", VariableAttibutes.EnterpriseVariable
                                                , ProjectNameVarChanged);
            Variables.Add(_projectName);

            // CmbTemplate offers whatever ProjectNameVarChanged last stored in
            // CmbTemplate.templates. This variable has no change callback.
            _templateName = SylarelWorkflowFactory._Create_ISylarelVariable(ml.ml_string(41, "Şablon")
                                                , VariableType.vtStringList, ml.ml_string(42, "Seçilen projeye ait şablon seçiniz."), null
                                                , typeof(CmbTemplate).AssemblyQualifiedName, "ItemsText=", VariableAttibutes.EnterpriseVariable);
            Variables.Add(_templateName);

            // Defaults to true. Run copies it into Settings.CreateVersionOnCheckOut.
            _createVersion = SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(ml.ml_string(162, "Sürüm Oluştur")
                                                , ml.ml_string(163, "Veri indirilirken sunucuda sürüm oluşması sağlanır.") + ml.ml_string(164, "Böylece düzenleme işlemi tamamlandıktan sonra veri sunucuya geri gönderilebilir.")
                                                , true, VariableAttibutes.EnterpriseVariable);
            Variables.Add(_createVersion);
            

            _sessionID = SylarelWorkflowFactory._Create_ISylarelVariable_String2("Don't use"
                                                , "", "", VariableAttibutes.EnterpriseVariableNotShow);
            Variables.Add(_sessionID);


            // Hidden and defaults to false. Run casts its value straight to bool, so a null value
            // there would throw.
            _autoConfirmForInfoDialogs = SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(
                                                ml.ml_string(166, "Bilgi Diyaloglarını Otomatik Onayla")
                                                , "", false, VariableAttibutes.EnterpriseVariableNotShow);
            Variables.Add(_autoConfirmForInfoDialogs);

            // Hidden with an empty default. Run forwards it as Settings.CheckOutVersion, or null
            // if the value is null.
            _checkoutVersionName = SylarelWorkflowFactory._Create_ISylarelVariable_String(ml.ml_string(167, "Versiyon Adı")
                                                , ml.ml_string(168, "Sunucuda oluşturulacak versiyon adını girin."), ""
                                                , VariableAttibutes.EnterpriseVariableNotShow);
            Variables.Add(_checkoutVersionName);

            // Hidden text filter. Run forwards it unchanged as Settings.SozelFiltre.
            _sozelFiltre = SylarelWorkflowFactory._Create_ISylarelVariable_String(ml.ml_string(194, "Sözel Filtre")
                                                , ml.ml_string(195, "Geometrisi olmayan veriler için sözel filtre girerek indirme işlemini gerçekleştirin.")
                                                , "", VariableAttibutes.EnterpriseVariableNotShow);
            Variables.Add(_sozelFiltre);

            // Defaults to false. Run copies it into Settings.AllowOneToManyRelationship.
            _allowOneToManyRelationship = SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(
                                               ml.ml_string(212, "Bütün Alt Sözel Verileri İndir")
                                               , ml.ml_string(213, "İndirilecek verinin bütün alt sözel verileri indirilir."),
                                               false, VariableAttibutes.EnterpriseVariable);
            Variables.Add(_allowOneToManyRelationship);
            
        }
        #endregion
        
        #region LoadFrom (override)
        /// <summary>
        /// Restores saved variable values with the handlers disabled, so loading a workflow starts
        /// no login or server query.
        /// </summary>
        public override bool LoadFrom(string xml)
        {
            _eventFireActive = false;
            bool retVal = base.LoadFrom(xml);
            // Both calls happen while the flag is still false, so each returns without touching
            // the lists.
            ServiceVarChanged(_service);
            ProjectNameVarChanged(_projectName);
            // The flag is switched back on so that later edits by the user trigger the handlers
            // again.
            _eventFireActive = true;
            return retVal;
        }
        #endregion

        #region ProjectNameVarChanged
        //
        // Event function used to control interactions between all initial dependent variables.
        // (template depends upon workspace and project)
        //
        private void ProjectNameVarChanged(ISylarelVariable var)
        {
            // Any failure in the login or the template query falls through to the catch block.
            try
            {
                if (_eventFireActive)
                {
                    // The template list is cleared first. An empty project value or a failed login
                    // therefore leaves no templates from the previous project.
                    CmbTemplate.templates = null;

                    if (var.Value != null && !string.IsNullOrEmpty(var.Value.ToString()))
                    {
                        // Templates are fetched only after a login that returns a non-empty
                        // session ID. Otherwise the list stays null.
                        UserDetail userInfo = Logining.Login(SylarelApplication.MainWindow);
                        if ((userInfo != null) && (!string.IsNullOrEmpty(userInfo.SessionID)))
                        {
                            CmbTemplate.templates = CvsDataTransfer.GetTemplates(var.Value.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error both dependent selections are blanked before the message is shown, so
                // no stale project/template pair remains.
                _projectName.Value = "";
                _templateName.Value = "";

                FormMessage.Show(ex);
            }
        }
        #endregion

        #region ServiceVarChanged
        //
        // Event function used to control interactions between all intial dependent variables.
        // (template depends upon workspace and project)
        //
        private void ServiceVarChanged(ISylarelVariable var)
        {
            try
            {
                // Unlike the project handler, an empty server value returns early and leaves both
                // lists untouched.
                if (_eventFireActive)
                    if (var.Value != null && !string.IsNullOrEmpty(var.Value.ToString()))
                    {
                        // A new server invalidates both the project list and the template list
                        // that depends on it.
                        CmbProject.projects = null;
                        CmbTemplate.templates = null;

                        if ((var.Value != null) && (!string.IsNullOrEmpty(var.Value.ToString())))
                        {
                            // The service URL is set before the login and the project query run.
                            CvsDataTransfer.ServiceUrl = var.Value.ToString();
                            UserDetail userInfo = Logining.Login(SylarelApplication.MainWindow);
                            if ((userInfo != null) && (!string.IsNullOrEmpty(userInfo.SessionID)))
                            {
                                // Projects are requested with an empty argument once the login has
                                // produced a session ID.
                                CmbProject.projects = CvsDataTransfer.GetProjects("");
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                // On error the project and template selections are blanked before the exception is
                // shown.
                _projectName.Value = "";
                _templateName.Value = "";

                FormMessage.Show(ex);
            }
        }
        #endregion
        
        #region _inComingDirectory_ButtonClicked
        private void _inComingDirectory_ButtonClicked(ButtonVariable sender, int handle)
        {
            // If the utilities interface cannot be found, clicking the button does nothing.
            ISylarelUtils dlgUtils = SylarelApplication.Current.GetInterfaceByName<ISylarelUtils>();
            if (dlgUtils != null)
            {
                ISylarelFileOpen ncFileOpen = dlgUtils.DialogUtils.NewFileOpen();

                string directoryName = "";
                // The value is replaced only when SelectFolder returns true, so a cancelled dialog
                // keeps the previous path.
                if (ncFileOpen.SelectFolder(ref directoryName))
                {
                    this._inComingDirectory.Value = directoryName;
                }
            }
        }
        #endregion

        #region Clone (override)
        public override ISylarelOperator Clone()
        {
            // The new instance gets its variables from the constructor. CloneTo then copies this
            // operator's state onto it.
            CheckOutOperator clone = new CheckOutOperator();
            CloneTo(this, clone);
            return clone;
        }
        #endregion

        #region Done (override)
        /// <summary>
        /// Releases nothing.
        /// </summary>
        public override void Done()
        {
        }
        #endregion

        #region Run (override)
        public override ISylarelRunResult Run()
        {
            // Defaults to a failure with an empty message. This result is returned when there is
            // no input, when the input is not a spatial table, or when no geometry is found.
            ISylarelRunResult retVal = SylarelWorkflowFactory._Create_ISylarelRunResult(false, string.Empty);

            if (Inputs.Count > 0)
            {
                // Server, project and template must all be non-null and non-empty. Otherwise the
                // failure gets a message.
                if ((_service.Value != null) && (!string.IsNullOrEmpty(_service.Value.ToString())) &&
                     (_projectName.Value != null) && (!string.IsNullOrEmpty(_projectName.Value.ToString())) &&
                     (_templateName.Value != null) && (!string.IsNullOrEmpty(_templateName.Value.ToString())))
                {
                    CvsDataTransfer.ServiceUrl = _service.Value.ToString();
                    // A fresh settings object replaces the shared one on every run, so no earlier
                    // run's options carry over.
                    CvsDataTransfer.Settings = new EntClSettings(_service.Value.ToString(), new Project(_projectName.Value.ToString()), new Template(_templateName.Value.ToString()));
                    CvsDataTransfer.Settings.CreateVersionOnCheckOut = Convert.ToBoolean(_createVersion.Value);
                    CvsDataTransfer.Settings.AllowOneToManyRelationship = Convert.ToBoolean(_allowOneToManyRelationship.Value);
                    // A missing or nonexistent directory leaves InComingDirectory at the settings
                    // default. An existing path such as C:\data is stored as C:\data\, with the
                    // separator appended.
                    if (this._inComingDirectory.Value != null && !String.IsNullOrEmpty(this._inComingDirectory.Value.ToString()) && Directory.Exists(this._inComingDirectory.Value.ToString()))
                    {
                        CvsDataTransfer.Settings.InComingDirectory = _inComingDirectory.Value.ToString() + Path.DirectorySeparatorChar;
                    }
                    CvsDataTransfer.Settings.CheckOutVersion = (_checkoutVersionName.Value != null ? _checkoutVersionName.Value.ToString() : null);

                    bool autoConfirmForInfoDialogs = (bool)_autoConfirmForInfoDialogs.Value;

                    CvsDataTransfer.Settings.SozelFiltre = (_sozelFiltre.Value != null ? _sozelFiltre.Value.ToString() : null);

                    // Only the first item of the first input's data collection is used.
                    ISpatialTable dataIn = Inputs.GetItem(0).DataCollection.GetItem(0) as ISpatialTable;
                    if (dataIn != null)
                    {
                        ((System.Data.DataTable)dataIn).Reset();
                        Sylarel.Topology.Geometries.Geometry ncGeometry = null;

                        // The loop exits after one iteration and keeps only the first row's
                        // geometry. If that geometry is null, no checkout happens.
                        while (dataIn.Next())
                        {
                            ncGeometry = dataIn.Current.Geometry;
                            break;
                        }

                        if (ncGeometry != null)
                        {
                            CvsDataTransfer.Settings.CheckOutGeometry = ncGeometry;
                            // The checkout result is returned directly, bypassing retVal.
                            return ClientOperations.DoCheckout(CvsDataTransfer, autoConfirmForInfoDialogs);
                        }
                    }
                }
                else
                {
                    retVal.Success = false;
                    // Set when a required selection is empty. Run returns without contacting the
                    // server.
                    retVal.Message = ml.ml_string(44, "Değişkenler boş bırakılamaz.");
                }
            }

            return retVal;
        }
        #endregion
    }
    }
