/*
 * Assigns an integer code to each command name as public constants on a COM-visible class, which
 * also inherits ATTACH and DETACH from RPCBaseCmds. Codes are grouped in numeric blocks by kind:
 * config files at 1 and 2, setters from 32, getters from 64, counters and measurements from 96,
 * standalone actions from 112, trigger setup from 128, capture control from 160, and packet, view
 * and export commands from 231 to 254. Every value is unique across this class and its base, so
 * each integer names exactly one command.
 */
using System.Runtime.InteropServices;

namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// ComVisible(true) makes the class visible to COM clients as well as to .NET code; because it
    /// derives from RPCBaseCmds, all command codes are reachable through this one class name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RPCCmds : RPCBaseCmds
    {
        public const int LOAD_CONFIG_FILE = 1;
        public const int SAVE_CONFIG_FILE = 2;

        /// <summary>
        /// Setters start at 32; for the first several, the matching getter is the setter plus 32,
        /// e.g. SET_MAX_LANE_COUNT 36 and GET_MAX_LANE_COUNT 68, SET_OPTION 40 and GET_OPTION 72.
        /// </summary>
        public const int SET_CUSTOM_SHORT_PACKETS = 32;
        public const int SET_CUSTOM_LONG_PACKETS = 33;
        public const int SET_CUSTOM_SHORT_DCS_COMMANDS = 34;
        public const int SET_CUSTOM_LONG_DCS_COMMANDS = 35;
        public const int SET_MAX_LANE_COUNT = 36;
        public const int SET_IDLE_TIMEOUT = 37;
        public const int SET_DATA_LANE_MAP = 38;
        public const int SET_HS_BIT_RATE = 39;
        public const int SET_OPTION = 40;
        public const int SET_CLOCK_DELAY = 41;
        /// <summary>
        /// CAL_HS_CLOCK has no getter, and from here the pairing holds only by name:
        /// SET_MIPI_STANDARD is 43 but GET_MIPI_STANDARD is 74, SET_HS_RESP_SUPPORT 47 but
        /// GET_HS_RESP_SUPPORT 75, and the response and lane termination setters have no getter in
        /// this class.
        /// </summary>
        public const int CAL_HS_CLOCK = 42;
        public const int SET_MIPI_STANDARD = 43;
        public const int SET_RESPONSE_LP_STATE_PERIOD = 44;
        public const int SET_RESPONSE_MESSAGE = 45;
        public const int SET_LANE_TERMINATION = 46;
        public const int SET_HS_RESP_SUPPORT = 47;

        public const int GET_CUSTOM_SHORT_PACKETS = 64;
        public const int GET_CUSTOM_LONG_PACKETS = 65;
        public const int GET_CUSTOM_SHORT_DCS_COMMANDS = 66;
        public const int GET_CUSTOM_LONG_DCS_COMMANDS = 67;
        public const int GET_MAX_LANE_COUNT = 68;
        public const int GET_IDLE_TIMEOUT = 69;
        public const int GET_DATA_LANE_MAP = 70;
        public const int GET_HS_BIT_RATE = 71;
        public const int GET_OPTION = 72;
        public const int GET_CLOCK_DELAY = 73;
        public const int GET_MIPI_STANDARD = 74;
        public const int GET_HS_RESP_SUPPORT = 75;

        /// <summary>
        /// Read-only counters and measurements from 96 to 109, with no setter counterparts in this
        /// class.
        /// </summary>
        public const int GET_ECC_ERROR_COUNT = 96;
        public const int GET_CRC_ERROR_COUNT = 97;
        public const int GET_TRIGGER_COUNT = 98;
        public const int GET_SHORT_PACKET_COUNT = 99;
        public const int GET_LONG_PACKET_COUNT = 100;
        public const int GET_LP_PACKET_COUNT = 101;
        public const int GET_HS_PACKET_COUNT = 102;
        public const int GET_TOTAL_PACKET_COUNT = 103;
        public const int GET_BURST_ERROR_COUNT = 104;
        public const int GET_HS_ACTIVE_LANES = 105;
        public const int GET_MEASURED_HS_BIT_RATE = 106;
        public const int GET_LANE_ACTIVITY = 107;
        public const int GET_BUS_OWNER = 108;
        public const int GET_RECEIVE_READ_COUNT = 109;

        /// <summary>
        /// Standalone actions at 112 to 114; 110 and 111 are unassigned.
        /// </summary>
        public const int SEND_CONFIG = 112;
        public const int CLEAR_STATS = 113;
        public const int IS_CONNECTED = 114;

        /// <summary>
        /// Trigger configuration codes, 128 to 133.
        /// </summary>
        public const int SET_TRIGGER_DEFAULTS = 128;
        public const int SET_TRIGGER_EQUATION = 129;
        public const int SET_TRIGGER_TYPE = 130;
        public const int SET_TRIGGER_TERM = 131;
        public const int CLEAR_TRIGGER_PACKET_TYPES = 132;
        public const int ADD_TRIGGER_PACKET_TYPES = 133;

        /// <summary>
        /// The capture block is not contiguous: 160 and 161, then 168 to 174, and the getters for
        /// SET_PREFILL_PCT and SET_MEMORY_DEPTH are 172 and 173, not adjacent to their setters.
        /// </summary>
        public const int SET_PREFILL_PCT = 160;
        public const int SET_MEMORY_DEPTH = 161;
        public const int RUN = 168;
        public const int STOP = 169;
        /// <summary>
        /// RPCCmds.ABORT is the command code 170, while RPCErrs.ABORT is the error code -114, so
        /// where both classes are in use the class prefix decides which one is meant.
        /// </summary>
        public const int ABORT = 170;
        public const int GET_RUN_STATUS = 171;
        public const int GET_PREFILL_PCT = 172;
        public const int GET_MEMORY_DEPTH = 173;
        public const int CONNECT = 174;

        /// <summary>
        /// Packet, view and export commands run from 231 up to 254, the highest code in this class.
        /// </summary>
        public const int EXPORT_PKT = 231;
        public const int GET_PACKET_SAMPLE = 232;
        public const int GET_PACKET_COUNT = 233;
        public const int GET_PACKET_DATA = 234;
        public const int GET_PACKET_FLAGS = 235;
        public const int GET_SAMPLE_TIME = 236;
        public const int SET_3D_DISPLAY_ORIENTATION = 237;
        public const int SET_PPS_FILE = 238;
        public const int GET_SEARCH_COUNT = 239;
        public const int GET_FRAME_COUNT = 240;
        public const int GET_SAMPLE_COUNT = 241;
        public const int GET_DISASM_FIELD_STRING = 242;
        public const int GET_VIDEO_SUMMARY_FIELD_STRING = 243;
        public const int GET_FRAME_START_SAMPLE = 244;

        public const int SAVE_FRAME = 245;
        public const int SET_CURRENT_SAMPLE = 246;
        public const int SET_MNEM_VIEW_STATE = 247;
        public const int SET_SEARCH_STRING = 248;
        public const int NEXT_PREV = 249;

        public const int EXPORT_CSV = 250;
        public const int SET_RAW_DECODE_FORMAT = 251;
        public const int SET_WRITEMEM_PIXEL_FORMAT = 252;
        public const int SET_WRITEMEM_PIXELS_PER_LINE = 253;
        public const int SET_WRITEMEM_RGB_BIT_ORDER = 254;
    }//class RPCCmds
}//namespace DPhyDecoderHSCtlRPC
