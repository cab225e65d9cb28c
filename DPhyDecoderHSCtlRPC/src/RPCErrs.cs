/*
 * Names every error code as a negative integer constant on a COM-visible class. Codes are
 * clustered: general failures from -1 to -10, a long run starting at -100 covering device, USB,
 * file, firmware, pattern-generator, timing, probe, parsing and acquisition errors down to -199,
 * and LOCAL_FAILURE alone at -5000. Because all values are below zero, none coincides with zero or
 * a positive count or value. No two constants share a value, so each code identifies one condition
 * on its own.
 */
using System.Runtime.InteropServices;

namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// ComVisible(true) exposes the class to COM clients; like the other RPC classes it holds only
    /// int constants.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RPCErrs
    {
        /// <summary>
        /// General errors run from -1 to -10; -11 to -99 are unassigned, so the code after
        /// PG_IS_RUNNING is USB_OPEN_FAILED at -100.
        /// </summary>
        public const int FAIL = -1;
        public const int INVALID_STATE = -2;
        public const int UNKNOWN_CMD = -3;
        /// <summary>
        /// INVALID_ARG (-4) and INVALID_PARAM (-108) are separate codes, as are ARGTYPE_MISMATCH
        /// (-7) and UNEXPECTED_ARG_TYPE (-176), so a test for one does not match the other.
        /// </summary>
        public const int INVALID_ARG = -4;
        public const int BAKPLANE_NOT_PRESENT = -5;
        public const int NOT_LICENSED = -6;
        public const int ARGTYPE_MISMATCH = -7;
        public const int CHANNEL_ALREADY_IN_USE = -8;
        public const int INVALID_GROUP_DEFINITION = -9;
        public const int PG_IS_RUNNING = -10;

        /// <summary>
        /// The run from -100 counts down by one per name, so DEVICE_NOT_PRESENT is -101 and
        /// THREAD_IS_BUSY, the 35th name, is -134.
        /// </summary>
        public const int USB_OPEN_FAILED = -100;
        public const int DEVICE_NOT_PRESENT = -101;
        /// <summary>
        /// USB_TIMEOUT (-102), TIMEOUT (-115) and BTA_TIMEOUT (-163) are three distinct codes, so
        /// handling timeouts means testing each of them.
        /// </summary>
        public const int USB_TIMEOUT = -102;       // usb timeout
        public const int MAX_LEN_EXCEEDED = -103;
        public const int CANT_OPEN_FILE = -104;
        public const int FILE_DOESNT_EXIST = -105;
        public const int FILE_TOO_SHORT = -106;
        public const int IO_ERROR = -107;  // error reading/writing file
        public const int INVALID_PARAM = -108;
        public const int BAD_RBF_FILE_LEN = -109;
        public const int BAD_MAGIC_NUMBER = -110;
        public const int DDRBW_FIFO_OVERFLOW = -111;
        public const int DDRBW_DID_NOT_COMPLETE = -112;
        public const int VERIFY_FAILED = -113;
        /// <summary>
        /// Shares its name with the command RPCCmds.ABORT (170); the class prefix selects this
        /// error value, -114.
        /// </summary>
        public const int ABORT = -114;
        public const int TIMEOUT = -115;
        public const int CANT_ACQUIRE_SEMA = -116;
        public const int NO_PROGSTATE_DEFINED = -117;
        public const int BAD_SERIAL_NUMBER = -118;
        public const int BAD_FIRMWARE_FILE_LEN = -119;
        public const int BAD_SECURITY_FILE = -120;
        public const int INVALID_FIRMWARE_FILE = -121;
        public const int FLASH_VERIFY_ERROR = -122;
        public const int CAPT_STATE_MISMATCH = -123;
        public const int NO_PG_CONNECTION = -124;
        public const int REMOTE_PG_CALL_FAILED = -125;
        public const int BAD_FRAME_PARAMETERS = -126;
        public const int BAD_LINE_TIME = -127;
        public const int INVALID_SYNC_LINE_CNT = -128;
        public const int INVALID_ACTIVE_PIX_CNT = -129;
        public const int INVALID_HEIGHT_OR_WIDTH = -130;
        public const int CANT_CONFIGURE_P375 = -131;
        public const int PG_IS_NOT_IDLE = -132;
        public const int INSUFFICIENT_PG_MEMORY = -133;
        public const int THREAD_IS_BUSY = -134;

        /// <summary>
        /// -135 is not assigned; numbering resumes at -136 with timing parameter errors.
        /// </summary>
        public const int INVALID_TIMING_PARAM = -136;
        public const int INVALID_HSYNC_PARAM = -137;
        public const int INVALID_HFRONTPORCH_PARAM = -138;
        public const int INVALID_HBACKPORCH_PARAM = -139;
        public const int AGGREGATE_HS_PKT_LANE_MISMATCH = -140;
        public const int NO_BLANKING_ADJ = -141;
        public const int HSA_TOO_SHORT = -142;
        public const int HBP_TOO_SHORT = -143;
        public const int HFP_TOO_SHORT = -144;

        public const int MAX_PAYLOAD_EXCEEDED = -145;
        public const int TEST_DID_NOT_COMPLETE = -146;
        public const int INVALID_PROBE_TYPE = -147;
        public const int SESSION_EXPIRED = -148;
        public const int UNEXPECTED_PROBE_TYPE = -149;

        public const int INVALID_DELAY_SETTING = -150;
        public const int INVALID_EEPROM_VALUE = -151;
        public const int INVALID_VBACKPORCH_PARAM = -152;
        public const int BAD_HS_MODE = -153;
        public const int BAD_LP_REPL = -154;
        public const int SEG_UNALIGNED = -155;
        public const int INPUTS_PROBE_NOT_PRESENT = -156;
        public const int INPUT_CLOCK_MISMATCH = -157;
        public const int BLOCK_LEN_IS_NOT_EVEN = -158;
        public const int P331_CLOCK_ISNT_RUNNING = -159;
        public const int UNEXPECTED_CMD_PHASE = -160;
        public const int INSERTION_CODE_NOT_FOUND = -161;
        public const int INSERTION_CMD_TOO_LONG = -162;

        public const int BTA_TIMEOUT = -163;
        public const int NO_RESPONSE_FROM_PROBE = -164;
        public const int NO_EXTERNAL_CLOCK = -165;
        public const int CANT_LOCK_HS_PLL = -166;
        public const int BAD_EXTERNAL_CLOCK_FREQ = -167;
        public const int MISSING_PROBE_CONNECTION = -168;
        public const int INVALID_HS_BITRATE = -169;
        public const int CANT_RESTART = -170;
        public const int BAD_P331_CLOCK_STATE = -171;

        public const int PARSE_ERR = -172;
        public const int UNKNOWN_MIPI_CMD = -173;
        public const int NEED_START_EDIT_CMD = -174;
        public const int CONTROL_IS_DISABLED = -175;
        public const int UNEXPECTED_ARG_TYPE = -176;
        public const int PAYLOAD_TOO_SHORT = -177;
        public const int CMD_STANDARD_MISMATCH = -178;
        public const int UNRECOGNIZED_COMMAND = -179;
        public const int UNKNOWN_DCS_CMD = -180;
        public const int CANT_PARTITION_FILE_CMD = -181;
        public const int LP_DELAY_TOO_LONG = -182;
        public const int INSERTION_BLOCK_TOO_LONG = -183;
        public const int CANT_CREATE_PG_BLOCK = -184;

        /// <summary>
        /// Pattern-generator state errors are spread out: PG_IS_RUNNING at -10, PG_IS_NOT_IDLE at
        /// -132 and this group at -185 to -188.
        /// </summary>
        public const int PG_IS_NOT_ARMED = -185;
        public const int PG_IS_NOT_RUNNING = -186;
        public const int PG_IS_NOT_WAITING = -187;
        public const int PG_IS_NOT_IN_EXPECTED_STATE = -188;

        public const int DUAL_VIDEO_SYNC_NOT_SUPPORTED = -189;
        public const int USE_EXT_CLK_ON_P331_AS_REF_NOT_SUPPORTED = -190;

        /// <summary>
        /// -191 to -199 is the last contiguous run, ending at SEARCH_NOT_FOUND.
        /// </summary>
        public const int TOO_FEW_TOKENS = -191;
        public const int VALUE_OUT_OF_RANGE = -192;
        public const int OBJECT_NOT_FOUND = -193;
        public const int USER_CANCELED = -194;
        public const int CANT_PARSE_VALUE = -195;
        public const int FORMAT_NOT_SUPPORTED = -196;
        public const int ACQUISTION_IN_PROGRESS = -197;
        public const int OUT_OF_MEMORY = -198;
        public const int SEARCH_NOT_FOUND = -199;

        /// <summary>
        /// LOCAL_FAILURE sits alone at -5000, far below the -1 to -199 span of every other code.
        /// </summary>
        public const int LOCAL_FAILURE = -5000;
    }
}
