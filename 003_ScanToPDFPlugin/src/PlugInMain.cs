using System;
using System.Collections;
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

        public PlugInMain()
        {
        }

        public void Load(IScanToPDFMain mainForm)
        {
            TraceHelper.TraceSwitch.Level = mainForm.TraceLevel;
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info,
                "[BatchMode] Load");

            bool pluginEnabled = true;
            // A missing argument leaves the plugin enabled.
            object arg = mainForm.CommandLineArguments["batchmodeenabled"];
            if (arg!=null)
            {
                try
                {
                    // Only a value converting to 1 keeps batch mode on; "0" or "2" turns it off. A
                    // non-numeric or out-of-range value makes the conversion throw, and the empty
                    // catch then leaves it enabled.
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
                ArrayList plugInList = new ArrayList(mainForm.PlugInNames);
                // The name match is exact and case-sensitive. When FileNamer is loaded, the
                // save-mode setting is left as it was.
                if(!plugInList.Contains("FileNamer")) 
                {
                    mainForm.SaveModeSettingInPreferencesFormEnabled = true;
                }
                mainForm.MultiplePDFFilePerBatchFacilityEnabled = true;
            }
        }

        public void Unload()
        {
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info,
                "[BatchMode] Unload");
        }

        public bool IsLicenced
        {
            get 
            {
                // This plugin always reports itself as unlicensed.
                return false;
            }
        }
    }
}
