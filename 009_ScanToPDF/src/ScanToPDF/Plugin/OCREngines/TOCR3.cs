using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ScanToPDF.Plugin.OCRRecognition;

namespace ScanToPDF.Plugin.OCREngines
{
    /// <summary>
    /// Implementation of the TOCR version 3 OCR engine interface.
    /// </summary>
    public class TOCR3 : IOCREngine
    {
        #region Private constant definitions
        private const int TOCR_OK = 0;
        /// <summary>
        /// This marks a thread with no job slot. It is also what OCRJobNumber returns when none has
        /// been stored.
        /// </summary>
        private const int TOCR_UNALLOCATEDJOBSLOT = -1;
        private const string dll = "TOCRRdll";

        /// <summary>
        /// This is the buffer size given to TOCRGetJobStatusMsg for the failure text.
        /// </summary>
        private const short TOCRJOBMSGLENGTH = (512);

        /// <summary>
        /// This is passed as the job number to TOCRSetErrorMode during Initialise.
        /// </summary>
        private const int TOCRDEFERRORMODE = (-1);
        private const int TOCRERRORMODE_NONE    =0;
        private const int TOCRERRORMODE_MSGBOX  =1;
        private const int TOCRERRORMODE_LOG     =2;

        private const int TOCRSHUTDOWNALL = (-1);

        private const int TOCRJOBSTATUS_ERROR = (-1);
        private const int TOCRJOBSTATUS_BUSY = (0);
        private const int TOCRJOBSTATUS_DONE = (1);
        private const int TOCRJOBSTATUS_IDLE = (2);

        private const int TOCRJOBTYPE_TIFFFILE = (0);

        /// <summary>
        /// AUTO and OFF both lead to 0 degree words in GetOCRFromFile.
        /// </summary>
        private const byte TOCRJOBORIENT_AUTO = (0);
        private const byte TOCRJOBORIENT_OFF = (0xFF);
        private const byte TOCRJOBORIENT_90 = (1);
        private const byte TOCRJOBORIENT_180 = (2);
        private const byte TOCRJOBORIENT_270 = (3);

        private const int TOCRJOBSLOT_FREE          =0 ;
        private const int TOCRJOBSLOT_OWNEDBYYOU    =1 ;
        private const int TOCRJOBSLOT_BLOCKEDBYYOU  =2 ;
        private const int TOCRJOBSLOT_OWNEDBYOTHER  =(-1) ;
        private const int TOCRJOBSLOT_BLOCKEDBYOTHER=(-2) ;

        /// <summary>
        /// WorkerThreadInitialise compares the TOCRInitialise result with TOCRWAIT_CONNECTIONBROKEN
        /// to decide whether to retry.
        /// </summary>
        private const int TOCRWAIT_OK=0;
        private const int TOCRWAIT_SERVICEABORT=1;
        private const int TOCRWAIT_CONNECTIONBROKEN=2;
        private const int TOCRWAIT_FAILED=(-1);
        private const int TOCRWAIT_NOJOBSFOUND=(-2);

        private const int TOCRGETRESULTS_NORMAL=0;
        /// <summary>
        /// GetResultsEx always uses the extended mode, whose item layout includes the alternatives.
        /// </summary>
        private const int TOCRGETRESULTS_EXTENDED=1;
        private const int TOCRGETRESULTS_NORESULTS=(-1);

        private const int TOCRCONVERTFORMAT_TIFFFILE=0;
        #endregion

        #region Public error code constants
        /// <summary>
        /// The provided job number was not recognised.
        /// </summary>
        public const int TOCRERR_ILLEGALJOBNO = 1;
        /// <summary>
        /// Failed to lock licence information DB.
        /// </summary>
        public const int TOCRERR_FAILLOCKDB = 2;
        /// <summary>
        /// No free job slots.
        /// </summary>
        public const int TOCRERR_NOFREEJOBSLOTS = 3;
        /// <summary>
        /// Failed to start the TOCR service.
        /// </summary>
        public const int TOCRERR_FAILSTARTSERVICE = 4;
        /// <summary>
        /// Failed to initialise the TOCR service.
        /// </summary>
        public const int TOCRERR_FAILINITSERVICE = 5;
        /// <summary>
        /// The job number is not in use.
        /// </summary>
        public const int TOCRERR_JOBSLOTNOTINIT = 6;
        /// <summary>
        /// The job number is already in use.
        /// </summary>
        public const int TOCRERR_JOBSLOTINUSE = 7;
        /// <summary>
        /// The TOCR service aborted.
        /// </summary>
        public const int TOCRERR_SERVICEABORT = 8;
        /// <summary>
        /// The TOCR service connection was bdropped.
        /// </summary>
        public const int TOCRERR_CONNECTIONBROKEN = 9;
        /// <summary>
        /// The passed Id indicates corruption of the structure.
        /// </summary>
        public const int TOCRERR_INVALIDSTRUCTID = 10;
        /// <summary>
        /// Failed to get the version of the OCR engine.
        /// </summary>
        public const int TOCRERR_FAILGETVERSION = 11;
        /// <summary>
        /// Failed to validate the License key.
        /// </summary>
        public const int TOCRERR_FAILLICENCEINF = 12;
        /// <summary>
        /// The maximum number of TOCR jobs allowed has been reached.
        /// </summary>
        public const int TOCRERR_LICENCEEXCEEDED = 13;
        /// <summary>
        /// The requested job slot is in use by another driver.
        /// </summary>
        public const int TOCRERR_JOBSLOTNOTYOURS = 16;
        /// <summary>
        /// Failed to get the initial status of a job.
        /// </summary>
        public const int TOCRERR_FAILGETJOBSTATUS1 = 20;
        /// <summary>
        /// The TOCR service reports a failure in getting a job's status.
        /// </summary>
        public const int TOCRERR_FAILGETJOBSTATUS2 = 21;
        /// <summary>
        /// The status 'busy' of the job service is not recognised.
        /// </summary>
        public const int TOCRERR_FAILGETJOBSTATUS3 = 22;
        /// <summary>
        /// The passed bitmap format is not recognised.
        /// </summary>
        public const int TOCRERR_FAILCONVERT = 23;
        /// <summary>
        /// Failed to send the configuration details to the TOCR service.
        /// </summary>
        public const int TOCRERR_FAILSETCONFIG = 24;
        /// <summary>
        /// Failed to retrieve the current configuration from the TOCR service.
        /// </summary>
        public const int TOCRERR_FAILGETCONFIG = 25;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB1 = 30;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB2 = 31;
        public const int TOCRERR_FAILDOJOB3 = 32;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB4 = 33;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB5 = 34;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB6 = 35;
        public const int TOCRERR_FAILDOJOB7 = 36;
        public const int TOCRERR_FAILDOJOB8 = 37;
        public const int TOCRERR_FAILDOJOB9 = 38;
        /// <summary>
        /// TOCR service reported failure trying to do the job.
        /// </summary>
        public const int TOCRERR_FAILDOJOB10 = 39;
        /// <summary>
        /// The job type of the check status job on check complete job is not recognised.
        /// </summary>
        public const int TOCRERR_UNKNOWNJOBTYPE1 = 40;
        /// <summary>
        /// Failed to start the TOCR service job, so perform job cannot complete.
        /// </summary>
        public const int TOCRERR_JOBNOTSTARTED1 = 41;
        /// <summary>
        /// Failed to duplicate a driver program's process handle for access to its buffers.
        /// </summary>
        public const int TOCRERR_FAILDUPHANDLE = 42;
        /// <summary>
        /// Failed to retrieve status message on failure of job.
        /// </summary>
        public const int TOCRERR_FAILGETJOBSTATUSMSG1 = 45;
        /// <summary>
        /// Failed to retrieve status message on failure of job.
        /// </summary>
        public const int TOCRERR_FAILGETJOBSTATUSMSG2 = 46;
        /// <summary>
        /// Failed to find length of result items.
        /// </summary>
        public const int TOCRERR_FAILGETNUMPAGES1 = 50;
        /// <summary>
        /// Failed to map a results mirror file.
        /// </summary>
        public const int TOCRERR_FAILGETNUMPAGES2 = 51;
        /// <summary>
        /// Failed to lock a results mirror file.
        /// </summary>
        public const int TOCRERR_FAILGETNUMPAGES3 = 52;
        /// <summary>
        /// Failed to map a results mirror file.
        /// </summary>
        public const int TOCRERR_FAILGETNUMPAGES4 = 53;
        /// <summary>
        /// Failed to validate the tag information in a results mirror file.
        /// </summary>
        public const int TOCRERR_FAILGETNUMPAGES5 = 54;
        /// <summary>
        /// Failed to get the tag type of a job.
        /// </summary>
        public const int TOCRERR_FAILGETRESULTS1 = 60;
        /// <summary>
        /// GetNumPages failed.
        /// </summary>
        public const int TOCRERR_FAILGETRESULTS2 = 61;
        /// <summary>
        /// Failed to allocate driver buffer to get the results back.
        /// </summary>
        public const int TOCRERR_FAILGETRESULTS3 = 62;
        /// <summary>
        /// Failed to copy results back to driver buffer.
        /// </summary>
        public const int TOCRERR_FAILGETRESULTS4 = 63;
        /// <summary>
        /// Failed to allocate memory for the results.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM100 = 64;
        /// <summary>
        /// Failed to allocate temporary memory to hold a single page results.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM101 = 65;
        /// <summary>
        /// The filename has not been specified.
        /// </summary>
        public const int TOCRERR_FILENOTSPECIFIED = 66;
        /// <summary>
        /// The name of file used as input to a job has not been specified.
        /// </summary>
        public const int TOCRERR_INPUTNOTSPECIFIED = 67;
        /// <summary>
        /// The name of file used as output to a job has not been specified.
        /// </summary>
        public const int TOCRERR_OUTPUTNOTSPECIFIED = 68;
        /// <summary>
        /// Failed to rotate the bitmap by the requested amount.
        /// </summary>
        public const int TOCRERR_FAILROTATEBITMAP = 70;
        /// <summary>
        /// TWAIN error Partial Acquire.
        /// </summary>
        public const int TOCERR_TWAINPARTIALACQUIRE = 80;
        /// <summary>
        /// TWAIN error Failed Acquire.
        /// </summary>
        public const int TOCERR_TWAINFAILEDACQUIRE = 81;
        /// <summary>
        /// TWAIN error No Images were acquired.
        /// </summary>
        public const int TOCERR_TWAINNOIMAGES = 82;
        /// <summary>
        /// TWAIN error Failed to pop up source selection dialog.
        /// </summary>
        public const int TOCERR_TWAINSELECTDSFAILED = 83;
        /// <summary>
        /// The TOCR_Service was called when it should not have been.
        /// </summary>
        public const int TOCRERR_INVALIDSERVICESTART = 1000;
        /// <summary>
        /// Could not make the structure that is used for initialisation PostToDriver.
        /// work.
        /// </summary>
        public const int TOCRERR_FAILSERVICEINIT = 1001;
        /// <summary>
        /// The licence key integrity was invalidated.
        /// </summary>
        public const int TOCRERR_FAILLICENCE1 = 1002;
        /// <summary>
        /// Could not start the job service thread.
        /// </summary>
        public const int TOCRERR_FAILSERVICESTART = 1003;
        /// <summary>
        /// A command was sent to the service that the TOCR Service does not support.
        /// </summary>
        public const int TOCRERR_UNKNOWNCMD = 1004;
        /// <summary>
        /// The job service failed to start the WSA.
        /// </summary>
        public const int TOCRERR_FAILREADCOMMAND = 1005;
        /// <summary>
        /// Failed to tell the Service the configuration it must use.
        /// </summary>
        public const int TOCRERR_FAILREADOPTIONS = 1006;
        /// <summary>
        /// Failed to tell the Service about its job slot.
        /// </summary>
        public const int TOCRERR_FAILWRITEJOBSTATUS1 = 1007;
        /// <summary>
        /// Failed to set Service thread priority.
        /// </summary>
        public const int TOCRERR_FAILWRITEJOBSTATUS2 = 1008;
        /// <summary>
        /// The thread that was given the the of testing the licence failed.
        /// </summary>
        public const int TOCRERR_FAILWRITETHREADH = 1009;
        /// <summary>
        /// Failed joining a client's job slot.
        /// </summary>
        public const int TOCRERR_FAILREADJOBINFO1 = 1010;
        /// <summary>
        /// Failed to duplicate job start event handles.
        /// </summary>
        public const int TOCRERR_FAILREADJOBINFO2 = 1011;
        /// <summary>
        /// Failed to create job termination event handles.
        /// </summary>
        public const int TOCRERR_FAILREADJOBINFO3 = 1012;
        /// <summary>
        /// Failed to write the progress of a job back to a buffer in the driver
        /// program's memory.
        /// </summary>
        public const int TOCRERR_FAILWRITEPROGRESS = 1013;
        /// <summary>
        /// Failed to write the status message back to the driver's program.
        /// </summary>
        public const int TOCRERR_FAILWRITEJOBSTATUSMSG = 1014;
        /// <summary>
        /// Failed to determine required size of result items.
        /// </summary>
        public const int TOCRERR_FAILWRITERESULTSSIZE = 1015;
        /// <summary>
        /// Failed to write the results back to a driver memory buffer.
        /// </summary>
        public const int TOCRERR_FAILWRITERESULTS = 1016;
        /// <summary>
        /// Failed to write the auto-orientation back to a driver memory buffer.
        /// </summary>
        public const int TOCRERR_FAILWRITEAUTOORIENT = 1017;
        /// <summary>
        /// The centre 4 characters of the License key are corrupted.
        /// </summary>
        public const int TOCRERR_FAILLICENCE2 = 1018;
        /// <summary>
        /// Masking the key may have failed.
        /// </summary>
        public const int TOCRERR_FAILLICENCE3 = 1019;
        /// <summary>
        /// Too many columns of text have been detected.
        /// </summary>
        public const int TOCRERR_TOOMANYCOLUMNS = 1020;
        /// <summary>
        /// Too many rows of text have been detected.
        /// </summary>
        public const int TOCRERR_TOOMANYROWS = 1021;
        /// <summary>
        /// The arbitrarily set maximum number of zones has been exceeded.
        /// </summary>
        public const int TOCRERR_EXCEEDEDMAXZONE = 1022;
        /// <summary>
        /// Used to access runs of characters that are forming touching characters.
        /// </summary>
        public const int TOCRERR_NSTACKTOOSMALL = 1023;
        /// <summary>
        /// This error is unlikely to be seen.
        /// </summary>
        public const int TOCRERR_ALGOERR1 = 1024;
        /// <summary>
        /// This error is unlikely to be seen.
        /// </summary>
        public const int TOCRERR_ALGOERR2 = 1025;
        /// <summary>
        /// The maximum number of column dividers has been exceeded.
        /// </summary>
        public const int TOCRERR_EXCEEDEDMAXCP = 1026;
        /// <summary>
        /// Cannot find a start position on the page to begin the recognition process.
        /// </summary>
        public const int TOCRERR_CANTFINDPAGE = 1027;
        /// <summary>
        /// The passed image is not of a supported type, which is by bit per pixel.
        /// </summary>
        public const int TOCRERR_UNSUPPORTEDIMAGETYPE = 1028;
        /// <summary>
        /// The image is too wide to be able to be processed.
        /// </summary>
        public const int TOCRERR_IMAGETOOWIDE = 1029;
        /// <summary>
        /// The image is too long to be able to be processed.
        /// </summary>
        public const int TOCRERR_IMAGETOOLONG = 1030;
        /// <summary>
        /// The Service has received an instruction to perform an unrecognised job.
        /// </summary>
        public const int TOCRERR_UNKNOWNJOBTYPE2 = 1031;
        /// <summary>
        /// The image is too wide to be able to be rotated.
        /// </summary>
        public const int TOCRERR_TOOWIDETOROT = 1032;
        /// <summary>
        /// The image is too long to be able to be rotated.
        /// </summary>
        public const int TOCRERR_TOOLONGTOROT = 1033;
        /// <summary>
        /// The requested page number is too high.
        /// </summary>
        public const int TOCRERR_INVALIDPAGENO = 1034;
        /// <summary>
        /// Failed to read the size of a filename buffer that has been passed for a
        /// TIFF file convert.
        /// </summary>
        public const int TOCRERR_FAILREADJOBTYPENUMBYTES = 1035;
        /// <summary>
        /// Failed to read a filename for a TIFF file convert.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME = 1036;
        /// <summary>
        /// Failed to send the number of pages of the image to the driver.
        /// </summary>
        public const int TOCRERR_FAILSENDNUMPAGES = 1037;
        /// <summary>
        /// Failed to open the clipboard.
        /// </summary>
        public const int TOCRERR_FAILOPENCLIP = 1038;
        /// <summary>
        /// There is no DIB on the clipboard.
        /// </summary>
        public const int TOCRERR_NODIBONCLIP = 1039;
        /// <summary>
        /// Failed to read the bitmap from the clipboard.
        /// </summary>
        public const int TOCRERR_FAILREADDIBCLIP = 1040;
        /// <summary>
        /// Failed to lock the bitmap on the clipboard.
        /// </summary>
        public const int TOCRERR_FAILLOCKDIBCLIP = 1041;
        /// <summary>
        /// Unrecognised bit per pixel on bitmap from clipbaord.
        /// </summary>
        public const int TOCRERR_UNKOWNDIBFORMAT = 1042;
        /// <summary>
        /// Failed to read the DIB information from the clipboard.
        /// </summary>
        public const int TOCRERR_FAILREADDIB = 1043;
        /// <summary>
        /// Failed to read the pixels per inch from the DIB on the clipboard.
        /// </summary>
        public const int TOCRERR_NOXYPPM = 1044;
        /// <summary>
        /// Failed to create the bitmap on the clipboard.
        /// </summary>
        public const int TOCRERR_FAILCREATEDIB = 1045;
        /// <summary>
        /// Failed to write the bitmap to the clipboard.
        /// </summary>
        public const int TOCRERR_FAILWRITEDIBCLIP = 1046;
        /// <summary>
        /// Failed to allocate the memory to store the bitmap in.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEMDIB = 1047;
        /// <summary>
        /// Could not lock the allocated memory.
        /// </summary>
        public const int TOCRERR_FAILLOCKMEMDIB = 1048;
        /// <summary>
        /// Failed to create a file to store a converted file in.
        /// </summary>
        public const int TOCRERR_FAILCREATEFILE = 1049;
        /// <summary>
        /// File open failure.
        /// </summary>
        public const int TOCRERR_FAILOPENFILE1 = 1050;
        /// <summary>
        /// File open failure.
        /// </summary>
        public const int TOCRERR_FAILOPENFILE2 = 1051;
        /// <summary>
        /// File open failure.
        /// </summary>
        public const int TOCRERR_FAILOPENFILE3 = 1052;
        /// <summary>
        /// File open failure.
        /// </summary>
        public const int TOCRERR_FAILOPENFILE4 = 1053;
        /// <summary>
        /// File read failure.
        /// </summary>
        public const int TOCRERR_FAILREADFILE1 = 1054;
        /// <summary>
        /// File read failure.
        /// </summary>
        public const int TOCRERR_FAILREADFILE2 = 1055;
        /// <summary>
        /// The TOCR returned by the service indicates the data for conversion doesn't exist.
        /// </summary>
        public const int TOCRERR_FAILFINDDATA1 = 1056;
        /// <summary>
        /// Could not find the TIFF version number.
        /// </summary>
        public const int TOCRERR_TIFFERROR1 = 1057;
        /// <summary>
        /// Could not find the required TIFF information.
        /// </summary>
        public const int TOCRERR_TIFFERROR2 = 1058;
        /// <summary>
        /// Could not skip the given number of bytes.
        /// </summary>
        public const int TOCRERR_TIFFERROR3 = 1059;
        /// <summary>
        /// Failed to get the required image data from the TIFF file.
        /// </summary>
        public const int TOCRERR_TIFFERROR4 = 1060;
        /// <summary>
        /// Failed to convert the DIB memory block to a handle.
        /// </summary>
        public const int TOCRERR_FAILREADDIBHANDLE = 1061;
        /// <summary>
        /// The repeat break module found the image was too big.
        /// </summary>
        public const int TOCRERR_PAGETOOBIG = 1062;
        /// <summary>
        /// Failed to set the required thread priority.
        /// </summary>
        public const int TOCRERR_FAILSETTHREADPRIORITY = 1063;
        /// <summary>
        /// Failed to set the service error mode, which means that any fatal error will produce a dialog.
        /// </summary>
        public const int TOCRERR_FAILSETSRVERRORMODE = 1064;
        /// <summary>
        /// Failed to read the size of the filename buffer in the Job Type header.
        /// WILL NEVER OCCUR, SEE ALSO 1035.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME1 = 1070;
        /// <summary>
        /// Filename not supplied.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME2 = 1071;
        /// <summary>
        /// Failed to read the size of the results filename buffer in the Job Type header.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME3 = 1072;
        /// <summary>
        /// The results output filename was not supplied.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME4 = 1073;
        /// <summary>
        /// The input filename was not supplied.
        /// This error is now unused. See code 1070.
        /// </summary>
        public const int TOCRERR_FAILREADFILENAME5 = 1074;
        /// <summary>
        /// Failed to read the format parameter from the driver program.
        /// </summary>
        public const int TOCRERR_FAILREADFORMAT1 = 1080;
        /// <summary>
        /// The given bitmap format is not supported.
        /// This is currently limited to DDBs.
        /// </summary>
        public const int TOCRERR_FAILREADFORMAT2 = 1081;
        /// <summary>
        /// Could not allocate memory for the document's pages ready for conversion.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM1 = 1101;
        /// <summary>
        /// Could not allocate memory for the document's pages ready for conversion.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM2 = 1102;
        /// <summary>
        /// Could not allocate memory for the document's pages ready for conversion.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM3 = 1103;
        /// <summary>
        /// Could not allocate memory for the TIFF bits.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM4 = 1104;
        /// <summary>
        /// Could not allocate memory for the TIFF color map.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM5 = 1105;
        /// <summary>
        /// Could not allocate memory for a temporary array of positions.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM6 = 1106;
        /// <summary>
        /// Could not allocate memory for the TIFF bits.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM7 = 1107;
        /// <summary>
        /// Could not allocate memory for a temporary buffer for the image.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM8 = 1108;
        /// <summary>
        /// Could not allocate memory for the results.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM9 = 1109;
        /// <summary>
        /// Could not allocate memory for the recognition engine.
        /// </summary>
        public const int TOCRERR_FAILALLOCMEM10 = 1110;
        /// <summary>
        /// Could not write the memory-maps file.
        /// </summary>
        public const int TOCRERR_FAILWRITEMMFH = 1150;
        /// <summary>
        /// Failed to read the acknowledgement from the client.
        /// </summary>
        public const int TOCRERR_FAILREADACK = 1151;
        /// <summary>
        /// The function that was used to open a memory-mapped file failed.
        /// </summary>
        public const int TOCRERR_FAILFILEMAP = 1152;
        /// <summary>
        /// The function to obtain a pointer to a memory-mapped file failed.
        /// </summary>
        public const int TOCRERR_FAILFILEVIEW = 1153;
        /// <summary>
        /// Had to retest a zone that was originally tested simultaneously with other zones.
        /// </summary>
        public const int TOCRERR_BUFFEROVERFLOW1 = 2001;
        /// <summary>
        /// Caused if the locn array in segmentation is accessed.
        /// </summary>
        public const int TOCRERR_MAPOVERFLOW = 2002;
        /// <summary>
        /// 'Rebreak next call' is set but there is no new break possible.
        /// </summary>
        public const int TOCRERR_REBREAKNEXTCALL = 2003;
        /// <summary>
        /// 'Rebreak next data' is set but there is no data.
        /// </summary>
        public const int TOCRERR_REBREAKNEXTDATA = 2004;
        /// <summary>
        /// Internal, suggests bug or corruption of recognition engine.
        /// </summary>
        public const int TOCRERR_REBREAKEXACTCALL = 2005;
        public const int TOCRERR_MAXZCANOVERFLOW1 = 2006;
        public const int TOCRERR_MAXZCANOVERFLOW2 = 2007;
        /// <summary>
        /// Warns that ->size[] is accessed outside of array, internal indication that
        /// stack size is too small, recognition engine bug or corruption or damaged database (recon.dat).
        /// </summary>
        public const int TOCRERR_BUFFEROVERFLOW2 = 2008;
        public const int TOCRERR_NUMKCOVERFLOW = 2009;
        /// <summary>
        /// Internal, 152: fcMergeBreaks: Packet overflow, 153: fcMergeBreaks: Character
        /// overflow.
        /// </summary>
        public const int TOCRERR_BUFFEROVERFLOW3 = 2010;
        /// <summary>
        /// More than 255 characters in a zone.
        /// </summary>
        public const int TOCRERR_BUFFEROVERFLOW4 = 2011;
        public const int TOCRERR_SEEDERROR = 2012;
        /// <summary>
        /// Internal bug or corruption.
        /// </summary>
        public const int TOCRERR_FCZYREF = 2020;
        /// <summary>
        /// Increase MAXTEXTLINES1 in OCR.H.
        /// </summary>
        public const int TOCRERR_MAXTEXTLINES1 = 2021;
        /// <summary>
        /// Internal indication that wrong field is used for ->yref or ->ydim.
        /// </summary>
        public const int TOCRERR_LINEINDEX = 2022;
        /// <summary>
        /// MAXFCZS (OCR.H).
        /// </summary>
        public const int TOCRERR_MAXFCZSONLINE = 2023;
        /// <summary>
        /// Could not allocate memory, can be caused if the image is too wide.
        /// </summary>
        public const int TOCRERR_MEMALLOC1 = 2024;
        public const int TOCRERR_MERGEBREAK = 2025;
        public const int TOCRERR_DKERNPRANGE1 = 2030;
        /// <summary>
        /// Internal indication that the size of ptest is too small.
        /// </summary>
        public const int TOCRERR_DKERNPRANGE2 = 2031;
        public const int TOCRERR_BUFFEROVERFLOW5 = 2032;
        public const int TOCRERR_BUFFEROVERFLOW6 = 2033;
        public const int TOCRERR_FILEOPEN1 = 2040;
        /// <summary>
        /// Could not find or open file recon.dat.
        /// </summary>
        public const int TOCRERR_FILEOPEN2 = 2041;
        /// <summary>
        /// Invalid recon.dat file, is there trailing white space present in the License key?
        /// </summary>
        public const int TOCRERR_FILEOPEN3 = 2042;
        public const int TOCRERR_FILEREAD1 = 2043;
        public const int TOCRERR_FILEREAD2 = 2044;
        /// <summary>
        /// Internal indication of recognition failure, try image with TOCR_WHOLEPAGE set.
        /// </summary>
        public const int TOCRERR_SPWIDZERO = 2045;
        public const int TOCRERR_FAILALLOCMEMLEX1 = 2046;
        public const int TOCRERR_FAILALLOCMEMLEX2 = 2047;
        public const int TOCRERR_BADOBWIDTH = 2050;
        public const int TOCRERR_BADROTATION = 2051;
        public const int TOCRERR_REJHIDMEMALLOC = 2055;
        /// <summary>
        /// This should not be able to occur, recognition engine bug.
        /// </summary>
        public const int TOCRERR_UIDA = 2070;
        /// <summary>
        /// This should not be able to occur, recognition engine bug.
        /// </summary>
        public const int TOCRERR_UIDB = 2071;
        public const int TOCRERR_ZEROUID = 2072;
        /// <summary>
        /// OCR.DLL recognition engine initialisation failure (internal).
        /// </summary>
        public const int TOCRERR_CERTAINTYDBNOTINIT = 2073;
        public const int TOCRERR_MEMALLOCINDEX = 2074;
        /// <summary>
        /// Certainty database initialisation failure (internal).
        /// </summary>
        public const int TOCRERR_CERTAINTYDB_INIT = 2075;
        public const int TOCRERR_CERTAINTYDB_DELETE = 2076;
        public const int TOCRERR_CERTAINTYDB_INSERT1 = 2077;
        public const int TOCRERR_CERTAINTYDB_INSERT2 = 2078;
        public const int TOCRERR_OPENXORNEAREST = 2079;
        public const int TOCRERR_XORNEAREST = 2079;
        public const int TOCRERR_OPENSETTINGS = 2080;
        public const int TOCRERR_READSETTINGS1 = 2081;
        public const int TOCRERR_READSETTINGS2 = 2082;
        public const int TOCRERR_BADSETTINGS = 2083;
        public const int TOCRERR_WRITESETTINGS = 2084;
        public const int TOCRERR_MAXSCOREDIFF = 2085;
        /// <summary>
        /// DKern parsing error (internal), missing data in(.dfs) file.
        /// </summary>
        public const int TOCRERR_YDIMREFZERO1 = 2090;
        public const int TOCRERR_YDIMREFZERO2 = 2091;
        public const int TOCRERR_YDIMREFZERO3 = 2092;
        public const int TOCRERR_ASMFILEOPEN = 2093;
        public const int TOCRERR_ASMFILEREAD = 2094;
        public const int TOCRERR_MEMALLOCASM = 2095;
        public const int TOCRERR_MEMREALLOCASM = 2096;
        /// <summary>
        /// Sdb not found (recon.sdb), can be caused by usage of a damaged copy of the recognition engine data base file.
        /// </summary>
        public const int TOCRERR_SDBFILEOPEN = 2097;
        /// <summary>
        /// Sdb file, recon.sdb cannot be read.
        /// </summary>
        public const int TOCRERR_SDBFILEREAD = 2098;
        public const int TOCRERR_SDBFILEBAD1 = 2099;
        public const int TOCRERR_SDBFILEBAD2 = 2100;
        public const int TOCRERR_MEMALLOCSDB = 2101;
        public const int TOCRERR_DEVEL1 = 2102;
        public const int TOCRERR_DEVEL2 = 2103;
        public const int TOCRERR_DEVEL3 = 2104;
        public const int TOCRERR_DEVEL4 = 2105;
        public const int TOCRERR_DEVEL5 = 2106;
        public const int TOCRERR_DEVEL6 = 2107;
        public const int TOCRERR_DEVEL7 = 2108;
        public const int TOCRERR_DEVEL8 = 2109;
        public const int TOCRERR_DEVEL9 = 2110;
        public const int TOCRERR_DEVEL10 = 2111;
        public const int TOCRERR_DEVEL11 = 2112;
        public const int TOCRERR_DEVEL12 = 2113;
        public const int TOCRERR_DEVEL13 = 2114;
        public const int TOCRERR_FILEOPEN4 = 2115;
        /// <summary>
        /// Cannot create file.
        /// </summary>
        public const int TOCRERR_FILEOPEN5 = 2116;
        /// <summary>
        /// Internal file error.
        /// </summary>
        public const int TOCRERR_FILEOPEN6 = 2117;
        public const int TOCRERR_FILEREAD3 = 2118;
        public const int TOCRERR_FILEREAD4 = 2119;
        /// <summary>
        /// ZOOMG not 1 or 2.
        /// </summary>
        public const int TOCRERR_ZOOMGTOOBIG = 2120;
        public const int TOCRERR_ZOOMGOUTOFRANGE = 2121;
        public const int TOCRERR_MEMALLOCRESULTS = 2130;
        public const int TOCRERR_MEMALLOCHEAP = 2140;
        /// <summary>
        /// Memory functions not initialised.
        /// </summary>
        public const int TOCRERR_HEAPNOTINITIALISED = 2141;
        /// <summary>
        /// Could not allocate a large enough memory block for recognition engine use.
        /// </summary>
        public const int TOCRERR_MEMLIMITHEAP = 2142;
        public const int TOCRERR_MEMREALLOCHEAP = 2143;
        public const int TOCRERR_MEMALLOCFCZBM = 2144;
        public const int TOCRERR_FCZBMOVERLAP = 2145;
        public const int TOCRERR_FCZBMLOCATION = 2146;
        public const int TOCRERR_MEMREALLOCFCZBM = 2147;
        public const int TOCRERR_MEMALLOCFCHBM = 2148;
        public const int TOCRERR_MEMREALLOCFCHBM = 2149;
        #endregion

        private PlugInMain plugInMain;

        #region Public structures
        /// <summary>
        /// Job information structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRJOBINFO
        {
            /// <summary>
            /// Structure ID, must be set to zero.
            /// </summary>
            public int StructId;
            /// <summary>
            /// Job Type, 0 = TIFF file. 
            /// </summary>
            public int JobType;
            /// <summary>
            /// Input filename (if necessary).
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string InputFile;
            /// <summary>
            /// Page number to operate on (if necessary).
            /// </summary>
            public int PageNo;
            /// <summary>
            /// Processing options.
            /// </summary>
            public TOCRPROCESSOPTIONS ProcessOptions;
        }
        /// <summary>
        /// Required processing options structure.
        /// All default values are meaningful.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRPROCESSOPTIONS
        {
          /// <summary>
          /// Options structure Id  Mandatory must be 1.
          /// </summary>
          public int StructId;
          /// <summary>
          /// To produce a COM negative, so that black text is printed on a white background.
          /// </summary>
          public short InvertWholePage;
          /// <summary>
          /// TOCR_DESKEWOFF = 0, TOCR_DESKEWOFF = 1, the default.
          /// </summary>
          private short DeskewOff;
          /// <summary>
          /// This can be one of the four values TOCR_ORIENTAUTO = 0, TOCR_ORIENTOFF =
          /// 255, TOCR_ORIENT90 = 1, TOCR_ORIENT180 = 2, TOCR_ORIENT270 = 3, which is equivalent
          /// to the enumerated TOCRORIENTATIONS type.
          /// </summary>
          public byte Orientation;
          public short NoiseRemoveOff;
          public short LineRemoveOff;
          public short DeshadeOff;
          public short InvertOff;
          /// <summary>
          /// Setting this to one will behave as if ApplyRepeatBreak was set where required.
          /// </summary>
          public short SectioningOn;
          public short MergeBreakOff;
          public short LineRejectOff;
          public short CharacterRejectOff;
          public short LexOff;
          /// <summary>
          /// An array of Unicode chars to disable.
          /// </summary>
          [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
          public short[] DisableCharacter;
        }
        /// <summary>
        /// Result Points, Positions and Dimensions are measured in pixels but the unit of resolution is factors of one in 32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTS
        {
            /// <summary>
            /// The results header structure.
            /// </summary>
            public TOCRRESULTSHEADER Hdr;
            /// <summary>
            /// Zero or more of the det result structures.
            /// </summary>
            public TOCRRESULTSITEM[] Item;
        }
        /// <summary>
        /// Result Points, Positions and Dimensions are measured in pixels but the unit of resolution is factors of one in 32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSEX
        {
            /// <summary>
            /// The results header structure.
            /// </summary>
            public TOCRRESULTSHEADER Hdr;
            /// <summary>
            /// Zero or more of the extended result structures.
            /// </summary>
            public TOCRRESULTSITEMEX[] Item;
        }
        /// <summary>
        /// Always in the first bytes of a result buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSHEADER
        {
            /// <summary>
            /// Structure Id.  Always 0.
            /// </summary>
            public int StructId;
            /// <summary>
            /// The number of pixels per inch, X direction.
            /// </summary>
            public int XPixelsPerInch;
            /// <summary>
            /// The number of pixels per inch, Y direction.
            /// </summary>
            public int YPixelsPerInch;
            /// <summary>
            /// The number of result items to follow.
            /// </summary>
            public int NumItems;
            /// <summary>
            /// A quantitative measure of the likely accuracy of the recognition of the page.
            /// </summary>
            public float MeanConfidence;
        }
        /// <summary>
        /// Result item structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSITEM
        {
            /// <summary>
            /// Structure Id.  Always 0.
            /// </summary>
            public short StructId;
            /// <summary>
            /// The OCRed Unicode character.
            /// </summary>
            public short OCRCha;
            /// <summary>
            /// The certainty that the OCRed character is correct.
            /// </summary>
            public float Confidence;
            /// <summary>
            /// The x position of the character.
            /// </summary>
            public short XPos;
            /// <summary>
            /// The y position of the character.
            /// </summary>
            public short YPos;
            /// <summary>
            /// The width of the character.
            /// </summary>
            public short XDim;
            /// <summary>
            /// The height of the character.
            /// </summary>
            public short YDim;
        }
        /// <summary>
        /// Extended result item structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSITEMEX
        {
            /// <summary>
            /// Structure Id.  Always 0.
            /// </summary>
            public short StructId;
            /// <summary>
            /// The OCRed Unicode character.
            /// </summary>
            public short OCRCha;
            /// <summary>
            /// The certainty that the OCRed character is correct.
            /// </summary>
            public float Confidence;
            /// <summary>
            /// The x position of the character.
            /// </summary>
            public short XPos;
            /// <summary>
            /// The y position of the character.
            /// </summary>
            public short YPos;
            /// <summary>
            /// The width of the character.
            /// </summary>
            public short XDim;
            /// <summary>
            /// The height of the character.
            /// </summary>
            public short YDim;
            /// <summary>
            /// The alternative results.
            /// </summary>
            public TOCRRESULTSITEMEXALT[] Alt;
        }
        /// <summary>
        /// This is an alternative answer record, 8 bytes with Pack=4. OCR_ALTERNATIVEANSWERS of
        /// these follow each extended item in the result buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSITEMEXALT
        {
            /// <summary>
            /// Alternative character is valid.
            /// </summary>
            public short Valid;
            /// <summary>
            /// Alternativve Unicode character.
            /// </summary>
            public short OCRCha;
            /// <summary>
            /// Confidence in the alternative character.
            /// </summary>
            public float Factor;
        }
        /// <summary>
        /// Extended result item header structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TOCRRESULTSITEMEXHDR
        {
            /// <summary>
            /// Structure Id.
            /// </summary>
            public short StructId;
            /// <summary>
            /// The OCRed Unicode character.
            /// </summary>
            public short OCRCha;
            /// <summary>
            /// The certainty a character is OCRed correctly.
            /// </summary>
            public float Confidence;
            /// <summary>
            /// The x position of the character.
            /// </summary>
            public short XPos;
            /// <summary>
            /// The y position of the character.
            /// </summary>
            public short YPos;
            /// <summary>
            /// The width of the character.
            /// </summary>
            public short XDim;
            /// <summary>
            /// The height of the character.
            /// </summary>
            public short YDim;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// plugInMain supplies the worker thread setting, the trace switch and the message box used
        /// for errors.
        /// </summary>
        public TOCR3(PlugInMain plugInMain)
        {
            this.plugInMain = plugInMain;
        }
        #endregion

        #region Public interface methods
        /// <summary>
        /// This variant lets the engine show its errors in message boxes.
        /// </summary>
        public OCREngineExitCode Initialise()
        {
          return Initialise(false);
        }

        /// <summary>
        /// The engine's error mode is set only when job slots are available. silent selects no
        /// engine dialogs. Otherwise the engine reports errors in a message box.
        /// </summary>
        public OCREngineExitCode Initialise(bool silent)
        {
          if (IsEngineAvailable)
          {
            int errorMode = silent ? TOCRERRORMODE_NONE : TOCRERRORMODE_MSGBOX;
            // TOCRDEFERRORMODE is passed in place of a job number, before any worker slot exists.
            // The return value is ignored.
            TOCR3.TOCRSetErrorMode(TOCRDEFERRORMODE, errorMode);
            return OCREngineExitCode.OK;
          }
          else
          {
            return OCREngineExitCode.OCREngineNotAvailable;
          }
        }

        /// <summary>
        /// This shuts down every job with TOCRSHUTDOWNALL and always returns OK, even when the DLL
        /// call throws.
        /// </summary>
        public OCREngineExitCode Terminate()
        {
            try
            {
                // Shutdown TOCR engine
                TOCR3.TOCRShutdown(TOCRSHUTDOWNALL);
            }
            catch { }

            return OCREngineExitCode.OK;
        }

        /// <summary>
        /// Each worker thread claims one slot, so the count is capped by the licence. For example,
        /// 4 slots with a user setting of 2 gives 2. If the engine cannot be queried, this is 0.
        /// </summary>
        public int MaxNumberOfWorkerThreads
        {
            get
            { 
                // The number of worker threads we can support
                // is the minimum of:
                // * Number of licenced job slots
                // * User's preference on number of worker threads
                return Math.Min(GetNumberOfLicencedJobSlots(), plugInMain.PlugInSettings.MaxWorkerThreads);
            }
        }

        /// <summary>
        /// This claims one licensed job slot for the calling thread. If the thread already holds a
        /// slot it returns OK without calling the engine. GetOCRFromFile and WorkerThreadTerminate
        /// must then be called on this same thread, because the slot number is stored per thread.
        /// </summary>
        public OCREngineExitCode WorkerThreadInitialise()
        {
            int JobNo = this.OCRJobNumber;

            if (JobNo == TOCR_UNALLOCATEDJOBSLOT)
            {
                ulong RegNo = TOCR_LICENCE_REGNO;
                int returnCode = TOCR_OK;
                int attempts = 0;

                // TOCRInitialise is called again only while it returns TOCRWAIT_CONNECTIONBROKEN,
                // and at most MaxServiceStartAttempts times in total. The limit is checked before
                // the sleep, so the worst case is 3 calls and 2 waits of 3000 ms, which is 6
                // seconds.
                do
                {
                    // The engine writes the allocated slot into JobNo, which is passed by
                    // reference.
                    returnCode = TOCRInitialise(ref JobNo, ref RegNo);

                    attempts++;
                    if (attempts >= MaxServiceStartAttempts)
                        break;

                    if (returnCode == TOCRWAIT_CONNECTIONBROKEN) 
                        // Take a breather
                        Thread.Sleep(DelayBetweenAttemptsStartFailTimeinms);
                }
                while (returnCode == TOCRWAIT_CONNECTIONBROKEN);

                // Any other result leaves this thread without a slot. The caller gets
                // OCRJobNotAvailable rather than an exception.
                if (returnCode == TOCR_OK)
                    OCRJobNumber = JobNo;
            }

            if (OCRJobNumber != TOCR_UNALLOCATEDJOBSLOT)
                return OCREngineExitCode.OK;
            else
                return OCREngineExitCode.OCRJobNotAvailable;
        }

        /// <summary>
        /// This releases the calling thread's slot. The result of TOCRShutdown is ignored and OK is
        /// always returned.
        /// </summary>
        public OCREngineExitCode WorkerThreadTerminate()
        {
            OCREngineExitCode returnCode = OCREngineExitCode.OK;
            
            int JobNo = this.OCRJobNumber;
            if (JobNo != TOCR_UNALLOCATEDJOBSLOT)
            {
                // Send 'shutdown' message
                TOCRShutdown(JobNo);

                // The slot is cleared so that a later WorkerThreadInitialise on this thread
                // allocates a new one.
                OCRJobNumber = TOCR_UNALLOCATEDJOBSLOT;
            }

            return returnCode;
        }

        /// <summary>
        /// This must run on a thread that has completed WorkerThreadInitialise, otherwise it
        /// returns OCRJobNotAvailable. A secondsTimeout of -1 disables the timeout. jobIsCancelled
        /// may be null. convertCoordinatesHandler is invoked for every token, so it must be set
        /// whenever characters are found. All out values are assigned first, so every early return
        /// leaves them empty.
        /// </summary>
        public OCREngineExitCode GetOCRFromFile(string fileName, int secondsTimeout, bool optimiseTextExtraction, CheckIfJobIsCancelled jobIsCancelled, ConvertCoordinatesDelegate convertCoordinatesHandler,
                                                out SizeF ocrImageResolution, out List<IOCRToken> ocrWordArray, out string ocrErrorMsg)
        {
            ocrImageResolution = SizeF.Empty;
            ocrWordArray = new List<IOCRToken>();
            ocrErrorMsg = String.Empty;

            int JobNo = this.OCRJobNumber;

            // Any negative job number, including TOCR_UNALLOCATEDJOBSLOT, means this thread holds
            // no slot.
            if (JobNo < 0)
            {
                System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, "[TOCR3] Error=OCRJobNotAvailable");
                return OCREngineExitCode.OCRJobNotAvailable;
            }

            OCREngineExitCode returnCode = OCREngineExitCode.OK;
            int jobStatus = TOCRJOBSTATUS_BUSY;
            // A new TOCRJOBINFO leaves StructId at 0, as the engine requires. Every process option
            // stays 0 except StructId. Orientation 0 is TOCRJOBORIENT_AUTO, so the engine detects
            // the orientation and reports it through TOCRGetJobStatusEx.
            TOCRJOBINFO inf = new TOCRJOBINFO();
            TOCRRESULTSEX results = new TOCRRESULTSEX();

            // Tell TOCR what to do
            inf.JobType = TOCRJOBTYPE_TIFFFILE;
            // InputFile is marshalled as an ANSI string (LPStr) and must name a TIFF file, since
            // JobType is TOCRJOBTYPE_TIFFFILE.
            inf.InputFile = fileName;
            inf.PageNo = 0;
            // Go for the defaults.
            inf.ProcessOptions.StructId = 1;

            // The start time is taken before TOCRDoJob, so the timeout also covers starting the
            // job.
            DateTime startTime = DateTime.Now;

            int returnStatusCode = TOCRDoJob(JobNo, ref inf);

            if (returnStatusCode != TOCR_OK)
            {
                System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[TOCR3] Error={0} {1}", returnStatusCode, String.Empty));
                return (OCREngineExitCode)returnStatusCode;
            }

            // This is overwritten on every status poll, and the value from the last poll decides
            // the orientation of the words.
            int OCRJobOrientation = TOCRJOBORIENT_AUTO;

            // jobStatus starts at TOCRJOBSTATUS_BUSY (0), so at least one status query is made unless
            // cancellation already reports true. Cancellation is checked before every poll.
            while ((returnStatusCode == TOCR_OK) && (jobStatus == TOCRJOBSTATUS_BUSY) &&
                    (jobIsCancelled == null || !jobIsCancelled.Invoke(JobNo)))
            {
                // Progress is read but not used.
                float progress = 0;
            	returnStatusCode = TOCRGetJobStatusEx(JobNo, ref jobStatus, ref progress, ref OCRJobOrientation);
                
                if (jobStatus == TOCRJOBSTATUS_BUSY)
                {
                    if (secondsTimeout != -1)
                    {
                        // The timeout is in seconds and the elapsed time in milliseconds. For
                        // example, 30 becomes 30000 ms.
                        long timeoutInMillisecs = secondsTimeout * 1000;
                        
                        // Is it time to timeout?
                        if ((int)(DateTime.Now - startTime).TotalMilliseconds > timeoutInMillisecs)
                        {
                            returnCode = OCREngineExitCode.OCRTimeOut;
                            break;
                        }
                    }

                    // A 1 ms sleep yields the thread between status polls.
                    Thread.Sleep(1);
                }
            }

            // A failed status query is reported as a failed TOCRDoJob is.
            if (returnStatusCode != TOCR_OK)
            {
                System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[TOCR3] Error={0} {1}", returnStatusCode, String.Empty));
                return (OCREngineExitCode)returnStatusCode;
            }

            // A cancelled job leaves jobStatus at TOCRJOBSTATUS_BUSY, so neither branch below runs
            // and OK is returned with an empty word list. A timeout returns OCRTimeOut without
            // reading results.
            if (returnCode == OCREngineExitCode.OK && returnStatusCode == TOCR_OK)
            {
                // OCRFailure is returned even when no message can be fetched, in which case
                // ocrErrorMsg stays empty.
                if (jobStatus == TOCRJOBSTATUS_ERROR)
                {
                    // The capacity matches TOCRJOBMSGLENGTH, the message size this code allows
                    // for.
                    StringBuilder m = new StringBuilder(TOCRJOBMSGLENGTH);
                    returnStatusCode = TOCRGetJobStatusMsg(JobNo, m);
                    if (returnStatusCode == TOCR_OK && m.Length > 0)
                    {
                        ocrErrorMsg = m.ToString();
                        System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[TOCR3] Error apiStatus={0} jobStatus={1} {2}", returnStatusCode, jobStatus, ocrErrorMsg));
                    }
                    returnCode = OCREngineExitCode.OCRFailure;
                }
                else if (jobStatus == TOCRJOBSTATUS_DONE)
                {
                    if (GetResultsEx(JobNo, ref results))
                    {
                        System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[TOCR3] Items found={0}", results.Hdr.NumItems));

                        float ocrWordOrientation = 0;
                        // AUTO, OFF and any unlisted value all give 0 degrees.
                        if (OCRJobOrientation == TOCRJOBORIENT_AUTO || OCRJobOrientation == TOCRJOBORIENT_OFF)
                            ocrWordOrientation = 0F;
                        else if (OCRJobOrientation == TOCRJOBORIENT_90)
                            ocrWordOrientation = 90F;
                        else if (OCRJobOrientation == TOCRJOBORIENT_180)
                            ocrWordOrientation = 180F;
                        else if (OCRJobOrientation == TOCRJOBORIENT_270)
                            ocrWordOrientation = 270F;

                        // Resolution is only set when characters were found. An empty page returns
                        // SizeF.Empty.
                        if (results.Hdr.NumItems > 0)
                        {
                            ocrImageResolution.Width = results.Hdr.XPixelsPerInch;
                            ocrImageResolution.Height = results.Hdr.YPixelsPerInch;

                            // This starts as true so that the first item opens a word.
                            bool bFirstInWord = true;
                            int wordsFound = 0;
                            string text = string.Empty;
                            Rectangle ptBoundingBoxForWord = Rectangle.Empty;
                            Rectangle ptCR = Rectangle.Empty;
                            bool fCRJustFound = false;

                            // Worked example: the items A, B, space, C, CR, D give the tokens
                            // "AB", "C", "\n", "D". A word is only flushed when the next character
                            // arrives. Its line break token follows it, so the "\n" always comes
                            // after the word that ended the line.
                            for (int c = 0; c < results.Hdr.NumItems; c++)
                            {
                                TOCRRESULTSITEMEX item = results.Item[c];

                                if (bFirstInWord)
                                {
                                    // The previous word is added before the pending line break,
                                    // which keeps the order of words and line breaks.
                                    if (text != string.Empty)
                                    {
                                        ocrWordArray.Add(new OCRToken(text, convertCoordinatesHandler(ptBoundingBoxForWord), ocrWordOrientation));
                                        text = string.Empty;
                                    }
                                    if (fCRJustFound)
                                    {
                                        ocrWordArray.Add(new OCRToken("\n", convertCoordinatesHandler(ptCR)));
                                        fCRJustFound = false;
                                    }
                                    // Only for 90 degree pages, the box of a word is anchored at
                                    // the bottom edge of its first character. For example, YPos
                                    // 100 with YDim 20 becomes 120. item is a copy of the struct, so
                                    // results.Item is unchanged.
                                    if (ocrWordOrientation == 90)
                                        item.YPos += item.YDim;
                                    ptBoundingBoxForWord = new Rectangle(item.XPos, item.YPos, item.XDim, item.YDim);

                                    wordsFound++;
                                }
                                char ocrText = (char)item.OCRCha;
                                if (ocrText == (char)TOCREXTRACTCHA_CR)
                                {
                                    fCRJustFound = true;
                                    ptCR = new Rectangle(item.XPos, item.YPos, item.XDim, item.YDim);
                                }

                                // A word ends after a CR, or after a space when
                                // optimiseTextExtraction is false. The separator itself is never
                                // appended to the text. With optimiseTextExtraction set, spaces
                                // stay inside the text, so a whole line becomes one token.
                                bFirstInWord = fCRJustFound || (ocrText == TOCREXTRACTCHA_SPACE && !optimiseTextExtraction);
                                if (!bFirstInWord)
                                {
                                    text += new string(ocrText, 1);
                                    // The width runs from the left of the first character to the
                                    // right edge of the latest one. For example, a first character
                                    // at X 100 and a later one at X 125 with XDim 18 give a width
                                    // of 125 + 18 - 100 = 43. The top stays at the first
                                    // character's YPos.
                                    ptBoundingBoxForWord.Width = item.XPos + item.XDim - ptBoundingBoxForWord.Left;
                                    // The height is the tallest character seen in the word so far.
                                    ptBoundingBoxForWord.Height = Math.Max(ptBoundingBoxForWord.Height, item.YDim);
                                }
                            }

                            // This flushes the last word. A "\n" is only emitted when another item
                            // follows the CR, so a CR that is the final item produces no line
                            // break token.
                            if (text != string.Empty)
                            {
                                ocrWordArray.Add(new OCRToken(text, convertCoordinatesHandler(ptBoundingBoxForWord), ocrWordOrientation));
                                text = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, "[TOCR3] GetResultsEx failed");
                        returnCode = OCREngineExitCode.OCRFailure;
                    }
                }
            }

            return returnCode;
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Each worker thread keeps its own engine job slot. A ThreadStatic field starts as null on
        /// every thread (an initialiser would run on only one), so null is used to mean "no slot".
        /// </summary>
        [ThreadStatic]
        private static object threadSpecificOCRJobNumber;

        internal int OCRJobNumber
        {
            get
            {
                // null maps to TOCR_UNALLOCATEDJOBSLOT, so a thread that never ran
                // WorkerThreadInitialise reads -1.
                return threadSpecificOCRJobNumber == null ? TOCR_UNALLOCATEDJOBSLOT : (int)threadSpecificOCRJobNumber;
            }

            private set
            {
                threadSpecificOCRJobNumber = value;
            }
        }

        /// <summary>
        /// This queries the engine on every read. The engine counts as available only when at least
        /// one job slot is licensed.
        /// </summary>
        public bool IsEngineAvailable
        {
          get
          {
            string version = "unknown";
            int jobSlots = GetNumberOfLicencedJobSlots();

            System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose,
                string.Format("[TOCR3] v={0} slots={1}", version, jobSlots));

            return jobSlots > 0;
          }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Any exception from the engine call, for example when the DLL cannot be loaded, is traced
        /// and shown in a message box. The method then returns 0, so callers treat the engine as
        /// unavailable.
        /// </summary>
        private int GetNumberOfLicencedJobSlots()
        {
          int jobSlots = 0;

          try
          {
            // This is called with 0, and the return value is taken as the number of licensed job
            // slots.
            jobSlots = TOCR3.TOCRGetJobDBInfo(0);
          }
          catch (Exception ex)
          {
            System.Diagnostics.Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[TOCR3] Error={0}", ex.Message));
            plugInMain.ScanToPDFInstance.ScanToPDFUI.MessageBoxError(string.Format("[TOCR3] Error={0}", ex.Message));
          }

          return jobSlots;
        }

        /// <summary>
        /// This reads the extended results of a finished job into ResultsEx. It returns false, with
        /// Hdr.NumItems at 0, when the size query fails, the size is 0, the read fails, or either
        /// structure ID is not 0.
        /// </summary>
        private bool GetResultsEx(int JobNo, ref TOCRRESULTSEX ResultsEx)
        {
            int NoOfBytes = 0;
            // This is reset first, so every path that returns false leaves NumItems at 0.
            ResultsEx.Hdr.NumItems = 0;
            bool retVal = false;

            // The first call passes no buffer and only asks for the size in bytes, which is
            // written to NoOfBytes.
            if (TOCRGetJobResultsEx(JobNo, TOCRGETRESULTS_EXTENDED, ref NoOfBytes, 0) == TOCR_OK)
            {
                // A zero size is rejected before allocating, because the read below takes the
                // address of Array[0].
                if (NoOfBytes > 0)
                {
                    byte[] Array = new byte[NoOfBytes];
                    // The array is pinned so the element addresses given to PtrToStructure stay
                    // fixed while all items are read. It is freed once the reads are done.
                    GCHandle pinnedArray = GCHandle.Alloc(Array, GCHandleType.Pinned);

                    if (TOCRGetJobResultsEx(JobNo, TOCRGETRESULTS_EXTENDED, ref NoOfBytes, ref Array[0]) == TOCR_OK)
                    {
                        // The header is always in the first bytes of the buffer.
                        ResultsEx.Hdr = (TOCRRESULTSHEADER)Marshal.PtrToStructure(pinnedArray.AddrOfPinnedObject(), typeof(TOCRRESULTSHEADER));

                        if (ResultsEx.Hdr.NumItems > 0)
                        {
                            ResultsEx.Item = new TOCRRESULTSITEMEX[ResultsEx.Hdr.NumItems];

                            // The buffer holds one TOCRRESULTSHEADER and then, for each item, a
                            // TOCRRESULTSITEMEXHDR followed by OCR_ALTERNATIVEANSWERS
                            // TOCRRESULTSITEMEXALT records. With Pack=4 these are 20, 16 and 8
                            // bytes. Item n therefore starts at 20 + n * (16 + 5 * 8) = 20 + 56n,
                            // so item 2 begins at byte 132.
                            int Offset = Marshal.SizeOf(typeof(TOCRRESULTSHEADER));

                            for (int Loop = 0; Loop <= ResultsEx.Hdr.NumItems - 1; Loop++)
                            {
                                // Each item gets exactly OCR_ALTERNATIVEANSWERS alternatives,
                                // whatever their Valid flags say.
                                ResultsEx.Item[Loop].Alt = new TOCRRESULTSITEMEXALT[OCR_ALTERNATIVEANSWERS];
                                IntPtr iPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Array, Offset);
                                TOCRRESULTSITEMEXHDR itemHdr = (TOCRRESULTSITEMEXHDR)Marshal.PtrToStructure(iPtr, typeof(TOCRRESULTSITEMEXHDR));
                                ResultsEx.Item[Loop].StructId = itemHdr.StructId;
                                ResultsEx.Item[Loop].OCRCha = itemHdr.OCRCha;
                                ResultsEx.Item[Loop].Confidence = itemHdr.Confidence;
                                ResultsEx.Item[Loop].XPos = itemHdr.XPos;
                                ResultsEx.Item[Loop].YPos = itemHdr.YPos;
                                ResultsEx.Item[Loop].XDim = itemHdr.XDim;
                                ResultsEx.Item[Loop].YDim = itemHdr.YDim;

                                // This skips past the item header to its alternatives, which come
                                // straight after it.
                                Offset += Marshal.SizeOf(typeof(TOCRRESULTSITEMEXHDR));
                                for (int alternative = 0; alternative < OCR_ALTERNATIVEANSWERS; alternative++)
                                {
                                    iPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Array, Offset);
                                    ResultsEx.Item[Loop].Alt[alternative] = (TOCRRESULTSITEMEXALT)Marshal.PtrToStructure(iPtr, typeof(TOCRRESULTSITEMEXALT));
                                    Offset += Marshal.SizeOf(typeof(TOCRRESULTSITEMEXALT));
                                }
                            }
                        }

                        retVal = true;

                        // Only the header ID and the first item's ID are checked, and both must
                        // equal 0.
                        if (ResultsEx.Hdr.StructId == TOCRRESULTSHEADERSTRUCTID)
                        {
                            if (ResultsEx.Hdr.NumItems > 0)
                            {
                                if (ResultsEx.Item[0].StructId != TOCREXTRACTSTRUCTID)
                                {
                                    ResultsEx.Hdr.NumItems = 0;
                                    retVal = false;  // Invalid or empty results
                                }
                            }
                        }
                        else
                        {
                            // Unrecognised header type
                            ResultsEx.Hdr.NumItems = 0;
                            retVal = false;
                        }
                    }

                    pinnedArray.Free();
                }
            }

            return retVal;
        }
        #endregion

        #region Private constants
        /// <summary>
        /// This must equal the number of alternatives the engine writes after each extended item.
        /// Any other value shifts every item offset that GetResultsEx computes after the first.
        /// </summary>
        private const int OCR_ALTERNATIVEANSWERS = (5);
        private const int TOCRRESULTSHEADERSTRUCTID = 0;
        private const int TOCREXTRACTSTRUCTID = 0;
        /// <summary>
        /// This is compared with each OCRed character to split words.
        /// </summary>
        private const int TOCREXTRACTCHA_SPACE = 32;
        /// <summary>
        /// A carriage return ends a line and produces a "\n" token.
        /// </summary>
        private const int TOCREXTRACTCHA_CR = 0x0D;
        /// <summary>
        /// This counts all calls to TOCRInitialise, including the first.
        /// </summary>
        private const int MaxServiceStartAttempts = 3;
        /// <summary>
        /// This is the wait between start attempts after a broken connection.
        /// </summary>
        private const int DelayBetweenAttemptsStartFailTimeinms = 3000;
        // TOCR licence registration number
        private const ulong TOCR_LICENCE_REGNO = 0x0UL;
        #endregion

        #region DLL imports
        /// <summary>
        /// The library named by dll is loaded on the first call. A missing library or entry point
        /// surfaces then as an exception.
        /// </summary>
        [DllImport(dll, EntryPoint="TOCRInitialise", ExactSpelling=true)]
        public static extern int TOCRInitialise(ref int JobNo, ref ulong RegNo);

        [DllImport(dll, EntryPoint="TOCRShutdown", ExactSpelling=true)]
        public static extern int TOCRShutdown(int JobNo);

        [DllImport(dll, EntryPoint="TOCRSetErrorMode", ExactSpelling=true)]
        public static extern int TOCRSetErrorMode(int JobNo, int ErrorMode);

        /// <summary>
        /// CharSet.Ansi together with the LPStr field marshals InputFile in the system ANSI code
        /// page.
        /// </summary>
        [DllImport(dll, EntryPoint="TOCRDoJob", CharSet=CharSet.Ansi)]
        private	static extern int TOCRDoJob(int JobNo, ref TOCRJOBINFO JobInfo);

        [DllImport(dll, EntryPoint="TOCRWaitForJob", ExactSpelling=true)]
        public static extern int TOCRWaitForJob(int JobNo, ref int JobStatus);

        [DllImport(dll, EntryPoint="TOCRGetJobDBInfo", ExactSpelling=true)]
        public static extern int TOCRGetJobDBInfo(int Zero);

        [DllImport(dll, EntryPoint="TOCRGetJobDBInfo", ExactSpelling=true)]
        public static extern int TOCRGetJobDBInfo(IntPtr JobSlotInf);

        [DllImport(dll, EntryPoint="TOCRGetJobStatus", ExactSpelling=true)]
        public static extern int TOCRGetJobStatus(int JobNo, ref int JobStatus);

        [DllImport(dll, EntryPoint="TOCRGetJobStatusEx", ExactSpelling=true)]
        public static extern int TOCRGetJobStatusEx(int JobNo, ref int JobStatus, ref float Progress, ref int AutoOrientation);

        [DllImport(dll, EntryPoint="TOCRGetJobStatusMsg", CharSet=CharSet.Ansi)]
        public static extern int TOCRGetJobStatusMsg(int JobNo, StringBuilder Msg);

        [DllImport(dll, EntryPoint="TOCRGetJobResults", ExactSpelling=true)]
        public static extern int TOCRGetJobResults(int JobNo, ref int ResultsInf, int Zero);

        [DllImport(dll, EntryPoint="TOCRGetJobResults", ExactSpelling=true)]
        public static extern int TOCRGetJobResults(int JobNo, ref int ResultsInf, ref byte Bytes);

        /// <summary>
        /// This overload is the size query, with no buffer, that GetResultsEx uses before reading.
        /// </summary>
        [DllImport(dll, EntryPoint="TOCRGetJobResultsEx", ExactSpelling=true)]
        public static extern int TOCRGetJobResultsEx(int JobNo, int Mode, ref int ResultsInf, int Zero);

        /// <summary>
        /// This overload fills the buffer starting at the byte passed by reference.
        /// </summary>
        [DllImport(dll, EntryPoint="TOCRGetJobResultsEx", ExactSpelling=true)]
        public static extern int TOCRGetJobResultsEx(int JobNo, int Mode, ref int ResultsInf, ref byte Bytes);

        [DllImport(dll, EntryPoint="TOCRGetLicenceInfoEx", CharSet=CharSet.Ansi)]
        public static extern int TOCRGetLicenceInfoEx(int JobNo, StringBuilder Licence, ref int Volume, ref int Time, ref int Remaining,
                                                                ref int Features);
        #endregion
    }
}
