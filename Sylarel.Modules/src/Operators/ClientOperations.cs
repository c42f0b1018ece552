/*
 * Opens a server-side project version in the local drawing (checkout) and sends it back (checkin),
 * each behind a login and a modal form. DoCheckout runs only when the active project has no
 * version yet. It may insert a base map, asks for or reuses a checkout area, and reprojects that
 * area for the form. On confirmation it starts editing a local versioned file, frames the view on
 * the area, saves, and can run a follow-up workflow. DoCheckin needs an active connection and
 * version, can run a pre-check-in workflow, then logs in, shows the check-in form and can mark the
 * version committed.
 */
using System;
using System.Windows.Forms;
using ZenbeRex.DataTransfer;
using Sylarel.Workflow;
using Sylarel.Data;
using System.IO;
using Sylarel;
using Sylarel.Modules.src.Utils;
using AuthorizationManager.NCAuth;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using Sylarel.Topology.Geometries;
using AuthorizationManager;
using Login.Authentication;
using ZenbeRex.DataTransfer.src;
using Sylarel.Interop;
using Sylarel.Interop.NcApi;
using Sylarel.Interop.NMath;

using Sylarel.Data.Interop;


using Sylarel.IO;


using Sylarel.Topology.CoordinateSystems;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// Servisten Data Açma ve Data Kapatma İşlemleri
    /// </summary>
    class ClientOperations
    {
        /// <summary>
        /// Servisçeki projeyi yakalayıp netcada yükler.
        /// </summary>
        internal static ISylarelRunResult DoCheckout(SylarelDataTransfer dataTransfer, bool autoConfirmForInfoDialogs = false)
        {
            // The result starts as a failure with an empty message, and paths that never set it
            // return it that way: an existing version, a failed login, a cancelled area selection
            // or dialog, or a null workflow.
            var runResult = SylarelWorkflowFactory._Create_ISylarelRunResult(false, string.Empty);
            IDataProjectManager dataProjectManager = SylarelApplication.Current.GetInterfaceByName<IDataProjectManager>();
            // Checkout runs only when the active project has no version; otherwise nothing is
            // shown and the empty failure is returned.
            if (dataProjectManager.ActiveProject.Version.IsEmpty)
            {
                //Login işlemi
                 UserDetail userDetail = Logining.Login(SylarelApplication.MainWindow);


                // A null user or an empty session ID ends the method with the empty failure
                // result.
                if ((userDetail != null) && (!String.IsNullOrEmpty(userDetail.SessionID)))
                {
                    // An empty BaseMap skips the base map entirely, while a set path that does not
                    // exist aborts before any area is requested.
                    if (!string.IsNullOrEmpty(dataTransfer.Settings.Template.BaseMap))
                    {
                        if (File.Exists(dataTransfer.Settings.Template.BaseMap))
                        {
                            ISylarelLoadManager loadManager = SylarelApplication.Current.GetInterfaceByName<ISylarelLoadManager>();

                            // If the load manager interface is unavailable, the base map is
                            // skipped without error and checkout continues.
                            if (loadManager != null)
                            {
                                loadManager.InsertFile(dataTransfer.Settings.Template.BaseMap, false);
                                SylarelApplication.Current.SylarelCommandEx("REGEN");
                            }

                        }
                        else
                        {
                            runResult.Success = false;
                            runResult.Message = MultiLang.ml.ml_string(88, "Altlık dosyası bulunamadı.") + Environment.NewLine + MultiLang.ml.ml_string(111, "Aranılan Dosya") + ":" + Environment.NewLine + dataTransfer.Settings.Template.BaseMap;
                            return runResult;
                        }
                    }

                    // A geometry already in settings is reused; otherwise the user picks a closed
                    // area and the polygon is tagged with the drawing's current projection, so
                    // later transforms know its source system.
                    if (dataTransfer.Settings.CheckOutGeometry == null)
                    {
                        PPLineType pPLine = SylarelApplication.Current.NewPoly();

                        if (SylarelApplication.Current.GetClosedArea(MultiLang.ml.ml_string(87, "Alan Seçiniz"), pPLine))
                        {
                            dataTransfer.Settings.CheckOutGeometry = pPLine.ToGeometry();
                            dataTransfer.Settings.CheckOutGeometry.CoordinateSystem = Sylarel.Topology.CoordinateSystems.CoordinateSystemFactory.Sylarel.CreateFromRecord(SylarelApplication.Current.Sylarel.Projection());
                        }
                    }

                    // Still null here when the area selection was cancelled, which returns the
                    // empty failure.
                    if (dataTransfer.Settings.CheckOutGeometry != null)
                    {
                        Geometry geo = null;
                        // The form receives the area in the project's projection when the transfer
                        // reports one; otherwise the geometry is passed on unchanged.
                        ICoordinateSystem cr = dataTransfer.GetProjectProjection(dataTransfer.Settings.Project.Name);
                        if (cr != null)
                        {
                            dataTransfer.Settings.CheckOutGeometry.Transform(cr, out geo);
                        }
                        else
                        {
                            geo = dataTransfer.Settings.CheckOutGeometry;
                        }
                        using FrmCheckOut frmCheckOut = new FrmCheckOut(dataTransfer, dataTransfer.Settings, geo, autoConfirmForInfoDialogs);
                        if (frmCheckOut.ShowDialog(SylarelApplication.MainWindow) == DialogResult.OK)
                        {
                            // The local file sits in a folder named after the chosen version; for
                            // example, InComingDirectory "In" and version "V12" give
                            // "In\V12\V12.NCZ".
                            String filePath = Path.Combine(Path.Combine(dataTransfer.Settings.InComingDirectory, frmCheckOut.CheckOutVersion), frmCheckOut.CheckOutVersion + ".NCZ");

                            // The project manager is put into edit on the new file and version
                            // before the settings are saved and the view is changed.
                            dataProjectManager.BeginEdit(filePath, frmCheckOut.CheckOutVersion);

                            Geometry drawingGeometry;
                            // The stored area is brought back into the drawing projection, since
                            // it may come from settings in another system; its envelope then
                            // becomes the world extent, so the view frames the checked-out area.
                            dataTransfer.Settings.CheckOutGeometry.Transform(Sylarel.Topology.CoordinateSystems.CoordinateSystemFactory.Sylarel.CreateFromRecord(SylarelApplication.Current.Sylarel.Projection()), out drawingGeometry);

                            WorldType world = (WorldType)drawingGeometry.EnvelopeInterior;
                            EntClSettings.SaveToActiveNCZ(dataTransfer.Settings);
                            SylarelApplication.Current.Sylarel.SetWorld(world);
                            SylarelApplication.Current.Regen();
                            SylarelApplication.Current.SaveProject();

                            // Without a follow-up workflow, the checkout counts as successful once
                            // the project is saved.
                            if (string.IsNullOrEmpty(dataTransfer.Settings.FileAfterCheckOut))
                            {
                                runResult.Success = true;
                            }
                            else
                            {
                                // The follow-up workflow runs after the project is already saved,
                                // so a failing or missing workflow gives a failed result while the
                                // checked-out data stays open.
                                if (File.Exists(dataTransfer.Settings.FileAfterCheckOut))
                                {
                                    ISylarelWorkflow workflow = SylarelWorkflowFactory._CreateWorkflowFromFile(dataTransfer.Settings.FileAfterCheckOut);

                                    // If the workflow cannot be created, the result stays the
                                    // empty failure even though checkout finished.
                                    if (workflow != null)
                                    {
                                        ISylarelRunResult sylarelWorkflowRunResult = workflow.Run(SylarelApplication.MainWindow.Handle.ToInt32(), true, false, false);

                                        if (sylarelWorkflowRunResult.Success)
                                        {
                                            runResult.Success = true;
                                        }
                                        else
                                        {
                                            runResult.Message = sylarelWorkflowRunResult.Message;
                                            runResult.Success = false;
                                        }
                                    }

                                }
                                else
                                {
                                    runResult.Success = false;
                                    runResult.Message = MultiLang.ml.ml_string(126, "İş akışı dosyası bulunamadı.") + Environment.NewLine + MultiLang.ml.ml_string(111, "Aranılan Dosya") + ":" + Environment.NewLine + dataTransfer.Settings.FileAfterCheckOut;
                                }
                            }
                        }
                    }
                }
            }

            return runResult;
        }


        /// <summary>
        /// Sends the checked-out version back through the check-in form, with the guards below
        /// evaluated outermost first; each failed guard returns its own localized message.
        /// </summary>
        internal static ISylarelRunResult DoCheckin(SylarelDataTransfer dataTransfer, bool autoConfirmForInfoDialogs = false, bool invalidGeoControl = false, bool rememberCheck = true)
        {
            var runResult = SylarelWorkflowFactory._Create_ISylarelRunResult(false, string.Empty);
            IDataProjectManager projectManager = SylarelApplication.Current.GetInterfaceByName<IDataProjectManager>();
            // The order is: connection manager, then at least one connection, then settings plus a
            // non-empty version, then the pre-check-in workflow file.
            if (projectManager.ActiveProject.ConnectionManager != null)
            {
                if (projectManager.ActiveProject.ConnectionManager.Connections.Count > 0)
                {
                    if (dataTransfer.Settings != null && !projectManager.ActiveProject.Version.IsEmpty)
                    {
                        // An empty FileBeforeCheckIn means there is no workflow; a set path must
                        // exist, or the method fails with that path in the message.
                        if (String.IsNullOrEmpty(dataTransfer.Settings.FileBeforeCheckIn) || File.Exists(dataTransfer.Settings.FileBeforeCheckIn))
                        {

                            // File.Exists is false for an empty path, so only a configured
                            // workflow runs, and a null workflow is skipped without stopping
                            // check-in.
                            if (File.Exists(dataTransfer.Settings.FileBeforeCheckIn))
                            {
                                ISylarelWorkflow workflow = SylarelWorkflowFactory._CreateWorkflowFromFile(dataTransfer.Settings.FileBeforeCheckIn);

                                if (workflow != null)
                                {
                                    ISylarelRunResult sylarelWorkflowRunResult = workflow.Run(SylarelApplication.MainWindow.Handle.ToInt32(), true, false, false);

                                    // A failing pre-check-in workflow stops everything before
                                    // login and returns that workflow's message.
                                    if (!sylarelWorkflowRunResult.Success)
                                    {
                                        runResult.Success = false;
                                        runResult.Message = sylarelWorkflowRunResult.Message;
                                        return runResult;
                                    }

                                }
                            }

                            // Login comes only after the pre-check-in workflow; a failed login
                            // leaves the empty failure result.
                            UserDetail userDetail = Logining.Login(SylarelApplication.MainWindow, true, rememberCheck);
                            if ((userDetail != null) && (!String.IsNullOrEmpty(userDetail.SessionID)))
                            {
                                using FrmCheckIn frmCheckIn = new FrmCheckIn(dataTransfer, autoConfirmForInfoDialogs, invalidGeoControl);
                                // Cancelling the check-in form also returns the empty failure,
                                // with no change to the version.
                                if (frmCheckIn.ShowDialog(SylarelApplication.MainWindow) == DialogResult.OK)
                                {
                                    // Only when ConfirmCheckIn is set is the version flagged
                                    // committed and the project saved; otherwise success is
                                    // reported without touching the version.
                                    if (dataTransfer.Settings.ConfirmCheckIn)
                                    {
                                        projectManager.ActiveProject.Version.IsCommitted = true;
                                        SylarelApplication.Current.SaveProject();
                                    }

                                    runResult.Success = true;
                                    runResult.Message = MultiLang.ml.ml_string(24, "İşlem başarılı bir şekilde tamamlandı.");
                                }
                            }


                        }
                        else
                        {
                            runResult.Success = false;
                            runResult.Message = MultiLang.ml.ml_string(126, "İş akışı dosyası bulunamadı.") + Environment.NewLine + MultiLang.ml.ml_string(111, "Aranılan Dosya") + ":" + Environment.NewLine + dataTransfer.Settings.FileBeforeCheckIn;
                        }

                    }
                    else
                    {
                        runResult.Success = false;
                        runResult.Message = MultiLang.ml.ml_string(27, "Tanımsız proje!");
                    }
                }
                else
                {
                    runResult.Success = false;
                    runResult.Message = MultiLang.ml.ml_string(115, "Bağlantı bulunamadı!");
                }
            }
            else
            {
                runResult.Success = false;
                runResult.Message = MultiLang.ml.ml_string(114, "Bağlantı yöneticisi bulunamadı!");
            }

            // Every guard failure above sets both Success and Message, so a failure with an empty
            // message here means a failed login or a cancelled form.
            return runResult;
        }
    }

}
