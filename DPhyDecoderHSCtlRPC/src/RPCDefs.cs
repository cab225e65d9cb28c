/*
 * Defines named integer values in groups: run status, MIPI standard, bus owner, option numbers,
 * trigger types and comparison operators, packet categories, display orientation and view state,
 * search and navigation modes, pixel and raw decode formats, packet flag bits, lane termination
 * and HS response modes. Most groups are plain enumerations counted from zero, but options start
 * at 1, navigation codes come in blocks offset by 7, categories are multiples of 256 and packet
 * flags are single bits. The same integer recurs across groups, e.g. 1 is STATUS_CAPTURING,
 * STANDARD_CSI and OPT_ESCAPE_MODE, so a value means something only together with its group.
 */
using System.Runtime.InteropServices;

namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// ComVisible(true) exposes the class to COM clients; it holds only public int constants.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RPCDefs
    {
        /// <summary>
        /// Run states 0 to 4, with zero as STATUS_IDLE.
        /// </summary>
        public const int STATUS_IDLE = 0;
        public const int STATUS_CAPTURING = 1;
        public const int STATUS_TRIGGERED = 2;
        public const int STATUS_UPLOADING = 3;
        public const int STATUS_DISASSEMBLING = 4;

        public const int STANDARD_DSI = 0;
        public const int STANDARD_CSI = 1;

        /// <summary>
        /// Bus owner values; HOST_OWNS_BUS is 1, while the packet flag PKT_FLAG_HOST_OWNED further
        /// down is the bit 8, so the two are not interchangeable.
        /// </summary>
        public const int DEVICE_OWNS_BUS = 0;
        public const int HOST_OWNS_BUS = 1;

        /// <summary>
        /// Option numbers run without gaps from 1 to 22, so 0 names no option.
        /// </summary>
        public const int OPT_ESCAPE_MODE = 1;
        public const int OPT_AUTO_HS_FREQ = 2;
        public const int OPT_DISABLE_SYNC_DET = 3;
        public const int OPT_STATS_PER_ITER = 4;
        public const int OPT_RECEIVE_MODE = 5;
        public const int OPT_HOLD_STATS = 6;
        public const int OPT_SUSPEND_SEND_FOR_RPC = 7;
        public const int OPT_ALLOW_TRIGGER_BEFORE_PREFILL = 8;
        public const int OPT_SHOW_LP_HS_SIGNALING = 9;
        public const int OPT_DISABLE_DISASSEMBLY = 10;
        public const int OPT_HIGHLIGHT_FILTER_GAPS = 11;
        public const int OPT_SHOW_VIDEO_PAYLOAD_AS_PIXELS = 12;
        public const int OPT_SHOW_PKT_FIELDS_ON_PAYLOAD_BYTES = 13;
        public const int OPT_INTERPRET_WRITEMEM_AS_VIDEO = 14;
        public const int OPT_USE_FILE_PPS = 15;

        public const int OPT_CUSTOM_TERMINATIONS = 16;
        public const int OPT_AUTO_LPDT_RESPONSE = 17;
        public const int OPT_TRIG_OUT_ON_CAPTURE_ONLY = 18;
        public const int OPT_COLLAPSE_HSZERO_HSTRAIL = 19;
        public const int OPT_ENABLE_DSI2_SCRAMBLING = 20;
        public const int OPT_DISABLE_PACKET_DECODE = 21;
        public const int OPT_ENABLE_CSI2_SCRAMBLING = 22;



        /// <summary>
        /// Trigger types 0 to 9; TRIGGER_COUNT is 10, the number of types, so it works as a bound
        /// rather than a type of its own.
        /// </summary>
        public const int TRIGGER_SKEW_CAL = 0;
        public const int TRIGGER_PACKET_FIELDS = 1;
        public const int TRIGGER_LP_SIGNAL_STATE = 2;
        public const int TRIGGER_LP_SEQUENCE_STATE = 3;
        public const int TRIGGER_ESCAPE_COMMAND = 4;
        public const int TRIGGER_CRC_ERROR = 5;
        public const int TRIGGER_ECC_ERROR = 6;
        public const int TRIGGER_BURST_ERROR = 7;
        public const int TRIGGER_ANY_ERROR = 8;
        public const int TRIGGER_IMMEDIATELY = 9;
        public const int TRIGGER_COUNT = 10;

        /// <summary>
        /// Comparison operators are numbered 0 to 5.
        /// </summary>
        public const int OP_EQ = 0;
        public const int OP_NEQ = 1;
        public const int OP_LT = 2;
        public const int OP_LTE = 3;
        public const int OP_GT = 4;
        public const int OP_GTE = 5;
        public const int OP_COUNT = 7;

        /// <summary>
        /// Categories are multiples of 256 and leave the low eight bits free, so a category plus a
        /// value below 256 stays separable: 512 + 5 = 517, then 517 / 256 = 2 gives the category
        /// and 517 % 256 = 5 the value.
        /// </summary>
        public const int CATEGORY_STANDARD = 0;
        public const int CATEGORY_DCS = 256;
        public const int CATEGORY_PERIPHERAL = 512;

        public const int PORTRAIT_ORIENTATION = 0;
        public const int LANDSCAPE_ORIENTATION = 1;

        public const int VIEW_STATE_MNEM_ONLY = 0;
        public const int VIEW_STATE_MNEM_PLUS_MNEM_FIELDS = 1;
        public const int VIEW_STATE_MNEM_PLUS_PKT_BYTES = 2;

        /// <summary>
        /// Search kinds 13 to 16; each has NEXT_ and PREV_ counterparts 7 and 14 higher, e.g.
        /// SEARCH_SAME_VAL 15, NEXT_SAME_VAL 22, PREV_SAME_VAL 29.
        /// </summary>
        public const int SEARCH_FRAME_START = 13;
        public const int SEARCH_SAME_MNEM = 14;
        public const int SEARCH_SAME_VAL = 15;
        public const int SEARCH_SAME_MNEM_AND_VAL = 16;

        public const int NEXT_SEARCH = 18;
        public const int NEXT_PACKET = 19;
        public const int NEXT_FRAME_START = 20;
        public const int NEXT_SAME_MNEM = 21;
        public const int NEXT_SAME_VAL = 22;
        public const int NEXT_SAME_MNEM_AND_VAL = 23;

        /// <summary>
        /// Each PREV_ value is its NEXT_ value plus 7, from NEXT_SEARCH 18 and PREV_SEARCH 25
        /// through NEXT_SAME_MNEM_AND_VAL 23 and PREV_SAME_MNEM_AND_VAL 30; 17, 24 and 31 are
        /// unassigned.
        /// </summary>
        public const int PREV_SEARCH = 25;
        public const int PREV_PACKET = 26;
        public const int PREV_FRAME_START = 27;
        public const int PREV_SAME_MNEM = 28;
        public const int PREV_SAME_VAL = 29;
        public const int PREV_SAME_MNEM_AND_VAL = 30;

        /// <summary>
        /// The non-null field navigation pair sits apart at 100 and 101 and does not follow the
        /// plus-7 pattern.
        /// </summary>
        public const int NEXT_NONNULL_FIELD_VAL = 100;
        public const int PREV_NONNULL_FIELD_VAL = 101;

        /// <summary>
        /// Pixel formats 0 to 9, numbered independently of the raw Bayer formats below, which also
        /// start at 0.
        /// </summary>
        public const int WRITEMEM_PACKED_PIXEL_STREAM_565 = 0;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_666 = 1;
        public const int WRITEMEM_LOOSE_PIXEL_STREAM_666 = 2;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_888 = 3;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_101010 = 4;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_121212 = 5;
        public const int WRITEMEM_LOOSE_PIXEL_STREAM_20_YCBCR_422 = 6;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_16_YCBCR_422 = 7;
        public const int WRITEMEM_PACKED_PIXEL_STREAM_24_YCBCR_422 = 8;
        public const int WRITEMEM_COMPRESSED_DSC = 9;

        public const int RAW_DECODE_BAYER_GRBG = 0;
        public const int RAW_DECODE_BAYER_RGGB = 1;
        public const int RAW_DECODE_BAYER_BGGR = 2;
        public const int RAW_DECODE_BAYER_GBRG = 3;
        public const int RAW_DECODE_BAYER_MONOCHROME = 4;

        /// <summary>
        /// Packet flags are single bits from 1 to 256, so several fit in one integer: a packet with
        /// ECC and CRC errors has 16 | 32 = 48, and (flags &amp; 32) != 0 then detects the CRC
        /// error.
        /// </summary>
        public const int PKT_FLAG_BURST_ERROR = 1;
        public const int PKT_FLAG_HS_RAW = 2;
        public const int PKT_FLAG_LPDT = 4;
        public const int PKT_FLAG_HOST_OWNED = 8;
        public const int PKT_FLAG_ECC_ERR = 16;
        public const int PKT_FLAG_CRC_ERR = 32;
        public const int PKT_FLAG_PARTIAL_PKT = 64;
        public const int PKT_FLAG_ESCAPE_PKT = 128;
        public const int PKT_FLAG_SKEW_CAL = 256;

        /// <summary>
        /// Lane termination and HS response modes are each a zero-based enumeration of three
        /// values.
        /// </summary>
        public const int LANE_TERM_OFF = 0;
        public const int LANE_TERM_ON = 1;
        public const int LANE_TERM_AUTO = 2;

        public const int HS_RESP_FULL_RATE = 0;
        public const int HS_RESP_QUARTER_RATE_PH0 = 1;
        public const int HS_RESP_QUARTER_RATE_PH1 = 2;
    }// class RPCDefs
}//namespace DPhyDecoderHSCtlRPC
