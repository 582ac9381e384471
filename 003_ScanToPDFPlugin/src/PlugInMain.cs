/*
 * Adds a batch mode to ScanToPDF in which the pages left after a save go into further PDF files.
 * Load decides once from the command line whether the mode is on and, if so, sets both flags and
 * subscribes DecideOnLoopSave, which the host then calls at each save. Unload detaches that
 * handler.
 */
using System;
using System.Collections;
using System.Linq;
using Vallator.Core.Trace;

namespace ScanToPDF.Plugin
{
    [ScanToPDFPlugIn()]
    public class PlugInMain : IScanToPDFPlugIn, IScanToPDFPlugInLicence
    {
        public string Name
        {
            get
            {
                return "BatchMode";
            }
        }

        public string Comment
        {
            get
            {
                return "Several PDF files per batch";
            }
        }

        // What the older host kept as MultiplePDFFilePerBatchFacilityEnabled and
        // SaveModeSettingInPreferencesFormEnabled: the host now asks for them at each save
        // (DecideOnLoopSave).
        private bool MultiplePDFFilePerBatchFacilityEnabled;
        private bool SaveModeSettingInPreferencesFormEnabled;

        public PlugInMain()
        {
        }

        public void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs)
        {
            IScanToPDF mainForm = plugInLoadEventArgs.ScanToPDFInstance;
            // Copies the host's trace level to TraceHelper before the first trace call below.
            TraceHelper.TraceSwitch.Level = mainForm.TraceSwitch.Level;
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info,
                "[BatchMode] Load");

            // Batch mode is on by default: 1 keeps it on, any other number such as 0 or 2 turns it
            // off, and a value Convert.ToInt16 rejects, such as text or 40000, is swallowed and
            // leaves it on.
            bool pluginEnabled = true;
            object arg = mainForm.CommandLineArguments["batchmodeenabled"];
            if (arg!=null)
            {
                try
                {
                    int ival = Convert.ToInt16(arg);
                    if (ival==1)
                    {
                        pluginEnabled = true;
                    }
                    else
                    {
                        pluginEnabled = false;
                    }
                }
                catch
                {
                }
            }

            if (pluginEnabled)
            {
                // A snapshot of the internal names of the plug-ins activated at this moment;
                // instances that are not IInternalNamed give null, which never matches FileNamer.
                ArrayList plugInList = new ArrayList(mainForm.PlugInCollection.Values.Select(p => (p.ActivatedInstance as IInternalNamed)?.InternalName).ToArray());
                if(!plugInList.Contains("FileNamer")) 
                {
                    SaveModeSettingInPreferencesFormEnabled = true;
                }
                MultiplePDFFilePerBatchFacilityEnabled = true;
                // The handler is attached only when the mode is on, so a disabled plug-in never
                // touches the host's loop-save decision.
                mainForm.plugInDecideOnLoopSave += DecideOnLoopSave;
            }
        }

        // The pages left in the batch after a save go to a further PDF file; the save mode is
        // this plug-in's unless FileNamer is loaded.
        private void DecideOnLoopSave(object sender, DecideOnLoopSaveEventArgs e)
        {
            // Both flags are set only in Load and never cleared, so this handler always asks for a
            // loop save.
            e.DoLoopSave = MultiplePDFFilePerBatchFacilityEnabled;
            if (SaveModeSettingInPreferencesFormEnabled)
            {
                e.SaveMode = SaveMode.MultiplePDFFilesPerBatch;
            }
        }

        public void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
        {
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info,
                "[BatchMode] Unload");
            // Removes the same handler Load added.
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDecideOnLoopSave -= DecideOnLoopSave;
        }

        public bool IsLicenced
        {
            get 
            {
                return false;
            }
        }
    }
}
