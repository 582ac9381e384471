/*
 * Names and types the variables the program exposes. String constants give well-known variable and
 * scope names, and a static routine fills a dictionary with typed definitions for the standard
 * ones. InitialiseVariableDefinitions keeps the dictionary it fills in a static field, while
 * CreateStandardVariableDefinitions can fill any dictionary. Each definition pairs a name with a
 * data type, and GetDataTypeString turns that type into a lower-case word.
 */
using System;
using System.Collections.Generic;

using Vallator.Core.Localisation;


namespace ScanToPDF.Plugin
{
    public class VariableDefinition {

        /// <summary>
        /// Only twelve of these constants get a standard definition below. Others, such as
        /// STR_Global, STR_Page and STR_DocumentSize, have none created here.
        /// </summary>
        public const string STR_SaveOptionsDefinition              = "_SaveOptionsDefinition";
        public const string STR_Global                             = "global";
        public const string STR_DocumentProfiles                   = "documentprofilelist";
        public const string STR_Document                           = "document";
        public const string STR_Page                               = "page";
        public const string STR_CapturedPages                      = "capturedpages";
        public const string STR_SeparatedDocuments                 = "separateddocuments";
        public const string STR_SavedDocuments                     = "saveddocuments";
        /// <summary>
        /// Some values include percent signs and others are bare; each value is used exactly as
        /// written, both as the dictionary key and as the definition's Name.
        /// </summary>
        public const string STR_DateTime                           = "%DateTime%";
        public const string STR_CurrentUserName                    = "%UserName%";
        public const string STR_ScanToPDFFolder                    = "AppPath";
        public const string STR_ScanToPDFPluginsFolder             = "PluginsPath";
        public const string STR_ScanToPDFPluginsDataFolder         = "PluginsDataPath";
        public const string STR_ScanToPDFApplicationDataFolder     = "%ScanToPDFApplicationData%";
        public const string STR_ScanToPDFUserDataFolder            = "%ScanToPDFUserData%";
        public const string STR_ApplicationDataFolder              = "%ApplicationData%";
        public const string STR_OutputFilePath                     = "OutputFilePath";
        public const string STR_PageCount                          = "PageCount";
        public const string STR_DocumentSize                       = "DocumentSize";
        public const string STR_ImportFilePath                     = "ImportFilePath";
        public const string STR_ImportFilePageNo                   = "ImportFilePageNo";
        public const string STR_EmailFlag                          = "EmailFlag";
        /// <summary>
        /// The same text that PlugInDataFolder uses as the folder name for the document profile
        /// selector.
        /// </summary>
        public const string STR_DocumentProfilesFolderName         = "DocumentType";
        public const string STR_BatchDocumentSavedCount            = "BatchDocumentSavedCount";
        public const string STR_BatchTotalSavedPageCount           = "BatchTotalSavedPageCount";
        public const string STR_BatchCapturedPageCount             = "BatchCapturedPageCount";

        /// <summary>
        /// Static and shared by the whole process, so the latest call to
        /// InitialiseVariableDefinitions decides which dictionary is held.
        /// </summary>
        private static IDictionary<string, VariableDefinition> _VariableDefinitions;
        internal static void InitialiseVariableDefinitions(IDictionary<string, VariableDefinition> variableDefinitions) {
            _VariableDefinitions = variableDefinitions;
            CreateStandardVariableDefinitions(variableDefinitions);
        }

        /// <summary>
        /// Assigning through the indexer replaces an entry with the same key instead of throwing as
        /// Add would. Calling this twice therefore resets those twelve entries to fresh definitions
        /// and leaves other entries untouched. A null dictionary is ignored.
        /// </summary>
        public static void CreateStandardVariableDefinitions(IDictionary<string, VariableDefinition> variableDefinitions) {
            if (variableDefinitions != null) {
                // Each key equals the Name of the definition stored under it, so lookups by a
                // definition's Name find that definition.
                variableDefinitions[STR_DateTime]                      = new VariableDefinition(STR_DateTime                    , VariableDataType.dateDataType   );
                variableDefinitions[STR_CurrentUserName]               = new VariableDefinition(STR_CurrentUserName             , VariableDataType.stringDataType );
                variableDefinitions[STR_ScanToPDFApplicationDataFolder]= new VariableDefinition(STR_ScanToPDFApplicationDataFolder , VariableDataType.stringDataType );
                variableDefinitions[STR_ScanToPDFUserDataFolder]       = new VariableDefinition(STR_ScanToPDFUserDataFolder     , VariableDataType.stringDataType );
                variableDefinitions[STR_ApplicationDataFolder]         = new VariableDefinition(STR_ApplicationDataFolder       , VariableDataType.stringDataType );
                variableDefinitions[STR_OutputFilePath]                = new VariableDefinition(STR_OutputFilePath              , VariableDataType.stringDataType );
                variableDefinitions[STR_PageCount]                     = new VariableDefinition(STR_PageCount                   , VariableDataType.integerDataType);
                variableDefinitions[STR_ImportFilePath]                = new VariableDefinition(STR_ImportFilePath              , VariableDataType.stringDataType );
                variableDefinitions[STR_ImportFilePageNo]              = new VariableDefinition(STR_ImportFilePageNo            , VariableDataType.integerDataType);
                variableDefinitions[STR_BatchDocumentSavedCount]       = new VariableDefinition(STR_BatchDocumentSavedCount     , VariableDataType.integerDataType);
                variableDefinitions[STR_BatchTotalSavedPageCount]      = new VariableDefinition(STR_BatchTotalSavedPageCount    , VariableDataType.integerDataType);
                variableDefinitions[STR_BatchCapturedPageCount]        = new VariableDefinition(STR_BatchCapturedPageCount      , VariableDataType.integerDataType);
            }
        }

        public string Name { get; private set; }
        public VariableDataType DataType { get; private set; }

        /// <summary>
        /// Both values are fixed after construction.
        /// </summary>
        public VariableDefinition(string name, VariableDataType dataType) {
            Name = name;
            DataType = dataType;
        }

        /// <summary>
        /// A definition created without a type is stored as varDataType, which GetDataTypeString
        /// reports as "var".
        /// </summary>
        public VariableDefinition(string name) : this(name, VariableDataType.varDataType) {
        }

        /// <summary>
        /// Returns Name unchanged, so "%DateTime%" is displayed with its percent signs.
        /// </summary>
        public string DisplayName {
            get {
                return Name;
            }           
        }

        /// <summary>
        /// Maps the four specific types to "boolean", "integer", "string" and "date". varDataType
        /// and any other value fall to the default and give "var"; for example, PageCount, defined
        /// as integerDataType, gives "integer".
        /// </summary>
        public string GetDataTypeString() {
            string dataTypeString;
            switch (DataType) {
                case VariableDataType.booleanDataType: {
                    dataTypeString = "boolean";
                    break;
                }
                case VariableDataType.integerDataType: {
                    dataTypeString = "integer";
                    break;
                }
                case VariableDataType.stringDataType: {
                    dataTypeString = "string";
                    break;
                }
                case VariableDataType.dateDataType: {
                    dataTypeString = "date";
                    break;
                }
                default: {
                    dataTypeString = "var";
                    break;
                }
            }
            return dataTypeString;
        }
    }
}
