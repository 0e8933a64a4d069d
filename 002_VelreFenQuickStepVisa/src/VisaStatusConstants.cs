/*
 * Holds the library's numeric codes as compile-time integer constants, each paired with a string
 * constant that spells out its own identifier, so callers can pass attribute ids to the library
 * and turn returned status values into readable labels. Nothing here runs or keeps state; callers
 * read the fields directly. Because they are const, C# copies each value into the calling assembly
 * at build time, so changing one requires rebuilding every caller. The constants fall into blocks:
 * boolean and null values, attribute ids, success codes, warnings and errors. Several numbers
 * recur across blocks, so any value-to-label lookup has to know which block a value came from.
 */
namespace VelreFen.QuickStep.Visa
{
    /// <summary>
    /// Every member is a public const, reached as VisaStatusConstants.NAME. Each int is followed by
    /// a string whose content equals the int's identifier exactly, for example VI_ATTR_TMO_VALUE
    /// with VI_ATTR_TMO_VALUE_TEXT holding "VI_ATTR_TMO_VALUE". When adding a code, add both lines
    /// and keep that spelling identical, so a printed label matches the name a maintainer will
    /// search for in source.
    /// </summary>
    public class VisaStatusConstants
    {
        /// <summary>
        /// VI_SUCCESS, VI_NULL and VI_FALSE all hold 0, so a comparison against one of them also
        /// matches the other two. None of these four constants has a _TEXT partner, so a label
        /// table built only from the _TEXT fields has no entry for 0 or 1, and those labels must
        /// come from somewhere else.
        /// </summary>
        public const int VI_SUCCESS = 0;
        public const int VI_NULL = 0;
        /// <summary>
        /// VI_TRUE is 1 and VI_FALSE is 0, and both are int rather than bool. Converting a C# bool
        /// for use with them therefore needs an explicit choice between the two constants; there is
        /// no implicit conversion.
        /// </summary>
        public const int VI_TRUE = 1;
        public const int VI_FALSE = 0;
        /// <summary>
        /// Attribute ids begin here. VI_ATTR_RSRC_CLASS and VI_ATTR_RSRC_NAME are negative, while
        /// the ids right after them are positive. The sign of a value is therefore no guide to
        /// whether it is an attribute id or an error status: VI_ATTR_RSRC_CLASS, -1073807359, sits
        /// exactly one above VI_ERROR_SYSTEM_ERROR, -1073807360.
        /// </summary>
        public const int VI_ATTR_RSRC_CLASS = -1073807359;
        public const string VI_ATTR_RSRC_CLASS_TEXT = "VI_ATTR_RSRC_CLASS";
        public const int VI_ATTR_RSRC_NAME = -1073807358;
        public const string VI_ATTR_RSRC_NAME_TEXT = "VI_ATTR_RSRC_NAME";
        /// <summary>
        /// VI_ATTR_RSRC_IMPL_VERSION (1073676291), VI_ATTR_RSRC_LOCK_STATE (1073676292) and
        /// VI_ATTR_MAX_QUEUE_LENGTH (1073676293) have the same values as VI_SUCCESS_EVENT_DIS,
        /// VI_SUCCESS_QUEUE_EMPTY and VI_SUCCESS_TERM_CHAR. A switch that lists both attributes and
        /// statuses would not compile because of duplicate case labels. A Dictionary filled with
        /// Add would throw ArgumentException on the repeated keys. Keep attribute lookups and
        /// status lookups separate.
        /// </summary>
        public const int VI_ATTR_RSRC_IMPL_VERSION = 1073676291;
        public const string VI_ATTR_RSRC_IMPL_VERSION_TEXT = "VI_ATTR_RSRC_IMPL_VERSION";
        public const int VI_ATTR_RSRC_LOCK_STATE = 1073676292;
        public const string VI_ATTR_RSRC_LOCK_STATE_TEXT = "VI_ATTR_RSRC_LOCK_STATE";
        public const int VI_ATTR_MAX_QUEUE_LENGTH = 1073676293;
        public const string VI_ATTR_MAX_QUEUE_LENGTH_TEXT = "VI_ATTR_MAX_QUEUE_LENGTH";
        /// <summary>
        /// VI_ATTR_USER_DATA_32 is 1073676295 and its 64 partner VI_ATTR_USER_DATA_64, further
        /// down, is 1073676298, a gap of 3. The 32 and 64 variants in this class do not share one
        /// fixed offset, so each must be named directly rather than computed from the other.
        /// </summary>
        public const int VI_ATTR_USER_DATA_32 = 1073676295;
        public const string VI_ATTR_USER_DATA_32_TEXT = "VI_ATTR_USER_DATA_32";
        /// <summary>
        /// The four VI_ATTR_FDC_ ids step by 2: 1073676301, 303, 305 and 307. The values between
        /// them are not declared anywhere in this class, so a loop adding 1 from the first id would
        /// land on numbers that have no name here.
        /// </summary>
        public const int VI_ATTR_FDC_CHNL = 1073676301;
        public const string VI_ATTR_FDC_CHNL_TEXT = "VI_ATTR_FDC_CHNL";
        public const int VI_ATTR_FDC_MODE = 1073676303;
        public const string VI_ATTR_FDC_MODE_TEXT = "VI_ATTR_FDC_MODE";
        public const int VI_ATTR_FDC_GEN_SIGNAL_EN = 1073676305;
        public const string VI_ATTR_FDC_GEN_SIGNAL_EN_TEXT = "VI_ATTR_FDC_GEN_SIGNAL_EN";
        public const int VI_ATTR_FDC_USE_PAIR = 1073676307;
        public const string VI_ATTR_FDC_USE_PAIR_TEXT = "VI_ATTR_FDC_USE_PAIR";
        /// <summary>
        /// VI_ATTR_SEND_END_EN, VI_ATTR_TERMCHAR and VI_ATTR_TMO_VALUE are spaced 2 apart
        /// (1073676310, 312, 314). Through most of this block, declaration order follows value
        /// order, which helps when finding a number by scanning. That order is not kept everywhere
        /// in the file.
        /// </summary>
        public const int VI_ATTR_SEND_END_EN = 1073676310;
        public const string VI_ATTR_SEND_END_EN_TEXT = "VI_ATTR_SEND_END_EN";
        public const int VI_ATTR_TERMCHAR = 1073676312;
        public const string VI_ATTR_TERMCHAR_TEXT = "VI_ATTR_TERMCHAR";
        public const int VI_ATTR_TMO_VALUE = 1073676314;
        public const string VI_ATTR_TMO_VALUE_TEXT = "VI_ATTR_TMO_VALUE";
        public const int VI_ATTR_GPIB_READDR_EN = 1073676315;
        public const string VI_ATTR_GPIB_READDR_EN_TEXT = "VI_ATTR_GPIB_READDR_EN";
        public const int VI_ATTR_IO_PROT = 1073676316;
        public const string VI_ATTR_IO_PROT_TEXT = "VI_ATTR_IO_PROT";
        public const int VI_ATTR_DMA_ALLOW_EN = 1073676318;
        public const string VI_ATTR_DMA_ALLOW_EN_TEXT = "VI_ATTR_DMA_ALLOW_EN";
        /// <summary>
        /// VI_ATTR_ASRL_BAUD through VI_ATTR_ASRL_FLOW_CNTRL form a run of five consecutive ids,
        /// 1073676321 to 1073676325. More ASRL ids appear later, from 1073676460 onward, so the
        /// ASRL prefix does not mark one contiguous range. A range check built from this run would
        /// miss those later ids.
        /// </summary>
        public const int VI_ATTR_ASRL_BAUD = 1073676321;
        public const string VI_ATTR_ASRL_BAUD_TEXT = "VI_ATTR_ASRL_BAUD";
        public const int VI_ATTR_ASRL_DATA_BITS = 1073676322;
        public const string VI_ATTR_ASRL_DATA_BITS_TEXT = "VI_ATTR_ASRL_DATA_BITS";
        public const int VI_ATTR_ASRL_PARITY = 1073676323;
        public const string VI_ATTR_ASRL_PARITY_TEXT = "VI_ATTR_ASRL_PARITY";
        public const int VI_ATTR_ASRL_STOP_BITS = 1073676324;
        public const string VI_ATTR_ASRL_STOP_BITS_TEXT = "VI_ATTR_ASRL_STOP_BITS";
        public const int VI_ATTR_ASRL_FLOW_CNTRL = 1073676325;
        public const string VI_ATTR_ASRL_FLOW_CNTRL_TEXT = "VI_ATTR_ASRL_FLOW_CNTRL";
        /// <summary>
        /// The read and write buffer pairs mirror each other. VI_ATTR_RD_BUF_OPER_MODE and
        /// VI_ATTR_RD_BUF_SIZE are 1073676330 and 331, and the write pair is 1073676333 and 334.
        /// Within each direction the mode and size ids are adjacent, and each write id is the
        /// matching read id plus 3.
        /// </summary>
        public const int VI_ATTR_RD_BUF_OPER_MODE = 1073676330;
        public const string VI_ATTR_RD_BUF_OPER_MODE_TEXT = "VI_ATTR_RD_BUF_OPER_MODE";
        public const int VI_ATTR_RD_BUF_SIZE = 1073676331;
        public const string VI_ATTR_RD_BUF_SIZE_TEXT = "VI_ATTR_RD_BUF_SIZE";
        public const int VI_ATTR_WR_BUF_OPER_MODE = 1073676333;
        public const string VI_ATTR_WR_BUF_OPER_MODE_TEXT = "VI_ATTR_WR_BUF_OPER_MODE";
        public const int VI_ATTR_WR_BUF_SIZE = 1073676334;
        public const string VI_ATTR_WR_BUF_SIZE_TEXT = "VI_ATTR_WR_BUF_SIZE";
        public const int VI_ATTR_SUPPRESS_END_EN = 1073676342;
        public const string VI_ATTR_SUPPRESS_END_EN_TEXT = "VI_ATTR_SUPPRESS_END_EN";
        /// <summary>
        /// VI_ATTR_TERMCHAR_EN (1073676344) is a different id from VI_ATTR_TERMCHAR (1073676312),
        /// declared earlier, 32 below it. The _EN name and the plain name are two separate numbers,
        /// so using one in place of the other still passes a valid id.
        /// </summary>
        public const int VI_ATTR_TERMCHAR_EN = 1073676344;
        public const string VI_ATTR_TERMCHAR_EN_TEXT = "VI_ATTR_TERMCHAR_EN";
        /// <summary>
        /// The DEST and SRC privilege and byte-order ids come in adjacent pairs: 345/346 and
        /// 348/349 after the common 10736763 prefix. The WIN pair is spaced two apart, 1073676357
        /// and 1073676359. VI_ATTR_SRC_INCREMENT (1073676352) is declared and numbered before
        /// VI_ATTR_DEST_INCREMENT (1073676353), the reverse of the DEST-then-SRC order used above.
        /// </summary>
        public const int VI_ATTR_DEST_ACCESS_PRIV = 1073676345;
        public const string VI_ATTR_DEST_ACCESS_PRIV_TEXT = "VI_ATTR_DEST_ACCESS_PRIV";
        public const int VI_ATTR_DEST_BYTE_ORDER = 1073676346;
        public const string VI_ATTR_DEST_BYTE_ORDER_TEXT = "VI_ATTR_DEST_BYTE_ORDER";
        public const int VI_ATTR_SRC_ACCESS_PRIV = 1073676348;
        public const string VI_ATTR_SRC_ACCESS_PRIV_TEXT = "VI_ATTR_SRC_ACCESS_PRIV";
        public const int VI_ATTR_SRC_BYTE_ORDER = 1073676349;
        public const string VI_ATTR_SRC_BYTE_ORDER_TEXT = "VI_ATTR_SRC_BYTE_ORDER";
        public const int VI_ATTR_SRC_INCREMENT = 1073676352;
        public const string VI_ATTR_SRC_INCREMENT_TEXT = "VI_ATTR_SRC_INCREMENT";
        public const int VI_ATTR_DEST_INCREMENT = 1073676353;
        public const string VI_ATTR_DEST_INCREMENT_TEXT = "VI_ATTR_DEST_INCREMENT";
        public const int VI_ATTR_WIN_ACCESS_PRIV = 1073676357;
        public const string VI_ATTR_WIN_ACCESS_PRIV_TEXT = "VI_ATTR_WIN_ACCESS_PRIV";
        public const int VI_ATTR_WIN_BYTE_ORDER = 1073676359;
        public const string VI_ATTR_WIN_BYTE_ORDER_TEXT = "VI_ATTR_WIN_BYTE_ORDER";
        /// <summary>
        /// The GPIB state ids run from 1073676375 to 1073676393 with irregular gaps (375, 380, 382,
        /// 386, 391, 392, 393), so they cannot be enumerated by arithmetic. Other GPIB ids sit much
        /// later: VI_ATTR_GPIB_PRIMARY_ADDR at 1073676658 and VI_ATTR_GPIB_REN_STATE at 1073676673.
        /// </summary>
        public const int VI_ATTR_GPIB_ATN_STATE = 1073676375;
        public const string VI_ATTR_GPIB_ATN_STATE_TEXT = "VI_ATTR_GPIB_ATN_STATE";
        public const int VI_ATTR_GPIB_ADDR_STATE = 1073676380;
        public const string VI_ATTR_GPIB_ADDR_STATE_TEXT = "VI_ATTR_GPIB_ADDR_STATE";
        public const int VI_ATTR_GPIB_CIC_STATE = 1073676382;
        public const string VI_ATTR_GPIB_CIC_STATE_TEXT = "VI_ATTR_GPIB_CIC_STATE";
        public const int VI_ATTR_GPIB_NDAC_STATE = 1073676386;
        public const string VI_ATTR_GPIB_NDAC_STATE_TEXT = "VI_ATTR_GPIB_NDAC_STATE";
        public const int VI_ATTR_GPIB_SRQ_STATE = 1073676391;
        public const string VI_ATTR_GPIB_SRQ_STATE_TEXT = "VI_ATTR_GPIB_SRQ_STATE";
        public const int VI_ATTR_GPIB_SYS_CNTRL_STATE = 1073676392;
        public const string VI_ATTR_GPIB_SYS_CNTRL_STATE_TEXT = "VI_ATTR_GPIB_SYS_CNTRL_STATE";
        public const int VI_ATTR_GPIB_HS488_CBL_LEN = 1073676393;
        public const string VI_ATTR_GPIB_HS488_CBL_LEN_TEXT = "VI_ATTR_GPIB_HS488_CBL_LEN";
        /// <summary>
        /// VI_ATTR_CMDR_LA and VI_ATTR_VXI_DEV_CLASS are consecutive (1073676395, 396).
        /// VI_ATTR_MAINFRAME_LA is at 1073676400. The values between them have no name in this
        /// class.
        /// </summary>
        public const int VI_ATTR_CMDR_LA = 1073676395;
        public const string VI_ATTR_CMDR_LA_TEXT = "VI_ATTR_CMDR_LA";
        public const int VI_ATTR_VXI_DEV_CLASS = 1073676396;
        public const string VI_ATTR_VXI_DEV_CLASS_TEXT = "VI_ATTR_VXI_DEV_CLASS";
        public const int VI_ATTR_MAINFRAME_LA = 1073676400;
        public const string VI_ATTR_MAINFRAME_LA_TEXT = "VI_ATTR_MAINFRAME_LA";
        /// <summary>
        /// VI_ATTR_MANF_NAME, -1073807246, is the same number as VI_ERROR_RSRC_BUSY in the error
        /// block. A negative status should therefore be matched only against the VI_ERROR_ names.
        /// Matching it against every constant could label a busy error as this attribute.
        /// VI_ATTR_MODEL_NAME, -1073807241, falls between VI_ERROR_NSUP_WIDTH (-1073807242) and
        /// VI_ERROR_INV_PARAMETER (-1073807240).
        /// </summary>
        public const int VI_ATTR_MANF_NAME = -1073807246;
        public const string VI_ATTR_MANF_NAME_TEXT = "VI_ATTR_MANF_NAME";
        public const int VI_ATTR_MODEL_NAME = -1073807241;
        public const string VI_ATTR_MODEL_NAME_TEXT = "VI_ATTR_MODEL_NAME";
        /// <summary>
        /// The three VXI ids here hold 1073676427, 429 and 436. VI_ATTR_VXI_LA (1073676501) and
        /// VI_ATTR_VXI_TRIG_SUPPORT (1073676692) share the prefix but are declared far below, so
        /// finding every VXI id means searching the whole file by prefix.
        /// </summary>
        public const int VI_ATTR_VXI_VME_INTR_STATUS = 1073676427;
        public const string VI_ATTR_VXI_VME_INTR_STATUS_TEXT = "VI_ATTR_VXI_VME_INTR_STATUS";
        public const int VI_ATTR_VXI_TRIG_STATUS = 1073676429;
        public const string VI_ATTR_VXI_TRIG_STATUS_TEXT = "VI_ATTR_VXI_TRIG_STATUS";
        public const int VI_ATTR_VXI_VME_SYSFAIL_STATE = 1073676436;
        public const string VI_ATTR_VXI_VME_SYSFAIL_STATE_TEXT = "VI_ATTR_VXI_VME_SYSFAIL_STATE";
        /// <summary>
        /// VI_ATTR_WIN_BASE_ADDR_32 (1073676440) and VI_ATTR_WIN_SIZE_32 (1073676442) equal
        /// VI_SUCCESS_NCHAIN and VI_SUCCESS_NESTED_EXCLUSIVE. VI_SUCCESS_NESTED_SHARED takes
        /// 1073676441, between them. A positive value returned as a status should be resolved
        /// against the success and warning names only.
        /// </summary>
        public const int VI_ATTR_WIN_BASE_ADDR_32 = 1073676440;
        public const string VI_ATTR_WIN_BASE_ADDR_32_TEXT = "VI_ATTR_WIN_BASE_ADDR_32";
        public const int VI_ATTR_WIN_SIZE_32 = 1073676442;
        public const string VI_ATTR_WIN_SIZE_32_TEXT = "VI_ATTR_WIN_SIZE_32";
        /// <summary>
        /// VI_ATTR_ASRL_AVAIL_NUM opens the second ASRL run at 1073676460. VI_ATTR_MEM_BASE_32
        /// (1073676461) interrupts it before VI_ATTR_ASRL_CTS_STATE (462), and 464 is skipped
        /// before DSR_STATE (465). So the ASRL ids here are not contiguous either.
        /// </summary>
        public const int VI_ATTR_ASRL_AVAIL_NUM = 1073676460;
        public const string VI_ATTR_ASRL_AVAIL_NUM_TEXT = "VI_ATTR_ASRL_AVAIL_NUM";
        public const int VI_ATTR_MEM_BASE_32 = 1073676461;
        public const string VI_ATTR_MEM_BASE_32_TEXT = "VI_ATTR_MEM_BASE_32";
        public const int VI_ATTR_ASRL_CTS_STATE = 1073676462;
        public const string VI_ATTR_ASRL_CTS_STATE_TEXT = "VI_ATTR_ASRL_CTS_STATE";
        public const int VI_ATTR_ASRL_DCD_STATE = 1073676463;
        public const string VI_ATTR_ASRL_DCD_STATE_TEXT = "VI_ATTR_ASRL_DCD_STATE";
        public const int VI_ATTR_ASRL_DSR_STATE = 1073676465;
        public const string VI_ATTR_ASRL_DSR_STATE_TEXT = "VI_ATTR_ASRL_DSR_STATE";
        public const int VI_ATTR_ASRL_DTR_STATE = 1073676466;
        public const string VI_ATTR_ASRL_DTR_STATE_TEXT = "VI_ATTR_ASRL_DTR_STATE";
        public const int VI_ATTR_ASRL_END_IN = 1073676467;
        public const string VI_ATTR_ASRL_END_IN_TEXT = "VI_ATTR_ASRL_END_IN";
        public const int VI_ATTR_ASRL_END_OUT = 1073676468;
        public const string VI_ATTR_ASRL_END_OUT_TEXT = "VI_ATTR_ASRL_END_OUT";
        /// <summary>
        /// After VI_ATTR_ASRL_END_OUT (1073676468), the values jump by 10 to
        /// VI_ATTR_ASRL_REPLACE_CHAR at 1073676478. They then run consecutively through
        /// VI_ATTR_ASRL_XOFF_CHAR at 1073676482.
        /// </summary>
        public const int VI_ATTR_ASRL_REPLACE_CHAR = 1073676478;
        public const string VI_ATTR_ASRL_REPLACE_CHAR_TEXT = "VI_ATTR_ASRL_REPLACE_CHAR";
        public const int VI_ATTR_ASRL_RI_STATE = 1073676479;
        public const string VI_ATTR_ASRL_RI_STATE_TEXT = "VI_ATTR_ASRL_RI_STATE";
        public const int VI_ATTR_ASRL_RTS_STATE = 1073676480;
        public const string VI_ATTR_ASRL_RTS_STATE_TEXT = "VI_ATTR_ASRL_RTS_STATE";
        public const int VI_ATTR_ASRL_XON_CHAR = 1073676481;
        public const string VI_ATTR_ASRL_XON_CHAR_TEXT = "VI_ATTR_ASRL_XON_CHAR";
        public const int VI_ATTR_ASRL_XOFF_CHAR = 1073676482;
        public const string VI_ATTR_ASRL_XOFF_CHAR_TEXT = "VI_ATTR_ASRL_XOFF_CHAR";
        /// <summary>
        /// VI_ATTR_WIN_ACCESS (1073676483) and VI_ATTR_RM_SESSION (1073676484) follow straight on
        /// from VI_ATTR_ASRL_XOFF_CHAR although their prefixes differ. Adjacent values in this
        /// class say nothing about which group an id belongs to.
        /// </summary>
        public const int VI_ATTR_WIN_ACCESS = 1073676483;
        public const string VI_ATTR_WIN_ACCESS_TEXT = "VI_ATTR_WIN_ACCESS";
        public const int VI_ATTR_RM_SESSION = 1073676484;
        public const string VI_ATTR_RM_SESSION_TEXT = "VI_ATTR_RM_SESSION";
        public const int VI_ATTR_VXI_LA = 1073676501;
        public const string VI_ATTR_VXI_LA_TEXT = "VI_ATTR_VXI_LA";
        /// <summary>
        /// VI_ATTR_MANF_ID (1073676505) and VI_ATTR_RSRC_MANF_ID (1073676661) are different ids, as
        /// are VI_ATTR_MANF_NAME and VI_ATTR_RSRC_MANF_NAME. Picking the wrong member of either
        /// pair still passes a valid id, just a different attribute.
        /// </summary>
        public const int VI_ATTR_MANF_ID = 1073676505;
        public const string VI_ATTR_MANF_ID_TEXT = "VI_ATTR_MANF_ID";
        /// <summary>
        /// VI_ATTR_MEM_SIZE_32 is 1073676509, while VI_ATTR_MEM_SIZE_64 is 1073676497, lower than
        /// its 32 partner. VI_ATTR_MEM_BASE_32 is 1073676461 and VI_ATTR_MEM_BASE_64 is 1073676496.
        /// The 64 ids are not the 32 ids plus any one constant.
        /// </summary>
        public const int VI_ATTR_MEM_SIZE_32 = 1073676509;
        public const string VI_ATTR_MEM_SIZE_32_TEXT = "VI_ATTR_MEM_SIZE_32";
        public const int VI_ATTR_MEM_SPACE = 1073676510;
        public const string VI_ATTR_MEM_SPACE_TEXT = "VI_ATTR_MEM_SPACE";
        public const int VI_ATTR_MODEL_CODE = 1073676511;
        public const string VI_ATTR_MODEL_CODE_TEXT = "VI_ATTR_MODEL_CODE";
        public const int VI_ATTR_SLOT = 1073676520;
        public const string VI_ATTR_SLOT_TEXT = "VI_ATTR_SLOT";
        /// <summary>
        /// VI_ATTR_INTF_INST_NAME is another negative id, -1073807127, among positive neighbours.
        /// The negative attribute ids in this class are VI_ATTR_RSRC_CLASS, RSRC_NAME, MANF_NAME,
        /// MODEL_NAME, this one, RSRC_MANF_NAME, TCPIP_ADDR, TCPIP_HOSTNAME, TCPIP_DEVICE_NAME,
        /// USB_SERIAL_NUM, PXI_SLOTPATH, OPER_NAME, RECV_TCPIP_ADDR and USB_RECV_INTR_DATA.
        /// </summary>
        public const int VI_ATTR_INTF_INST_NAME = -1073807127;
        public const string VI_ATTR_INTF_INST_NAME_TEXT = "VI_ATTR_INTF_INST_NAME";
        public const int VI_ATTR_IMMEDIATE_SERV = 1073676544;
        public const string VI_ATTR_IMMEDIATE_SERV_TEXT = "VI_ATTR_IMMEDIATE_SERV";
        public const int VI_ATTR_INTF_PARENT_NUM = 1073676545;
        public const string VI_ATTR_INTF_PARENT_NUM_TEXT = "VI_ATTR_INTF_PARENT_NUM";
        /// <summary>
        /// From VI_ATTR_RSRC_SPEC_VERSION to VI_ATTR_TRIG_ID, the positive ids cover 1073676656 to
        /// 1073676663 with only 1073676660 unused. VI_ATTR_RSRC_MANF_NAME, at -1073806988, is
        /// declared at that point in the order.
        /// </summary>
        public const int VI_ATTR_RSRC_SPEC_VERSION = 1073676656;
        public const string VI_ATTR_RSRC_SPEC_VERSION_TEXT = "VI_ATTR_RSRC_SPEC_VERSION";
        public const int VI_ATTR_INTF_TYPE = 1073676657;
        public const string VI_ATTR_INTF_TYPE_TEXT = "VI_ATTR_INTF_TYPE";
        public const int VI_ATTR_GPIB_PRIMARY_ADDR = 1073676658;
        public const string VI_ATTR_GPIB_PRIMARY_ADDR_TEXT = "VI_ATTR_GPIB_PRIMARY_ADDR";
        public const int VI_ATTR_GPIB_SECONDARY_ADDR = 1073676659;
        public const string VI_ATTR_GPIB_SECONDARY_ADDR_TEXT = "VI_ATTR_GPIB_SECONDARY_ADDR";
        public const int VI_ATTR_RSRC_MANF_NAME = -1073806988;
        public const string VI_ATTR_RSRC_MANF_NAME_TEXT = "VI_ATTR_RSRC_MANF_NAME";
        public const int VI_ATTR_RSRC_MANF_ID = 1073676661;
        public const string VI_ATTR_RSRC_MANF_ID_TEXT = "VI_ATTR_RSRC_MANF_ID";
        public const int VI_ATTR_INTF_NUM = 1073676662;
        public const string VI_ATTR_INTF_NUM_TEXT = "VI_ATTR_INTF_NUM";
        public const int VI_ATTR_TRIG_ID = 1073676663;
        public const string VI_ATTR_TRIG_ID_TEXT = "VI_ATTR_TRIG_ID";
        /// <summary>
        /// VI_ATTR_GPIB_REN_STATE, GPIB_UNADDR_EN, DEV_STATUS_BYTE, FILE_APPEND_EN and
        /// VXI_TRIG_SUPPORT take 1073676673, 676, 681, 690 and 692. They mix prefixes within one
        /// short span.
        /// </summary>
        public const int VI_ATTR_GPIB_REN_STATE = 1073676673;
        public const string VI_ATTR_GPIB_REN_STATE_TEXT = "VI_ATTR_GPIB_REN_STATE";
        public const int VI_ATTR_GPIB_UNADDR_EN = 1073676676;
        public const string VI_ATTR_GPIB_UNADDR_EN_TEXT = "VI_ATTR_GPIB_UNADDR_EN";
        public const int VI_ATTR_DEV_STATUS_BYTE = 1073676681;
        public const string VI_ATTR_DEV_STATUS_BYTE_TEXT = "VI_ATTR_DEV_STATUS_BYTE";
        public const int VI_ATTR_FILE_APPEND_EN = 1073676690;
        public const string VI_ATTR_FILE_APPEND_EN_TEXT = "VI_ATTR_FILE_APPEND_EN";
        public const int VI_ATTR_VXI_TRIG_SUPPORT = 1073676692;
        public const string VI_ATTR_VXI_TRIG_SUPPORT_TEXT = "VI_ATTR_VXI_TRIG_SUPPORT";
        /// <summary>
        /// The TCPIP ids mix signs. ADDR, HOSTNAME and DEVICE_NAME are negative (-1073806955,
        /// -1073806954, -1073806951), while PORT, NODELAY and KEEPALIVE are positive (1073676695,
        /// 698, 699). Any code that groups ids by sign must be checked against this list.
        /// </summary>
        public const int VI_ATTR_TCPIP_ADDR = -1073806955;
        public const string VI_ATTR_TCPIP_ADDR_TEXT = "VI_ATTR_TCPIP_ADDR";
        public const int VI_ATTR_TCPIP_HOSTNAME = -1073806954;
        public const string VI_ATTR_TCPIP_HOSTNAME_TEXT = "VI_ATTR_TCPIP_HOSTNAME";
        public const int VI_ATTR_TCPIP_PORT = 1073676695;
        public const string VI_ATTR_TCPIP_PORT_TEXT = "VI_ATTR_TCPIP_PORT";
        public const int VI_ATTR_TCPIP_DEVICE_NAME = -1073806951;
        public const string VI_ATTR_TCPIP_DEVICE_NAME_TEXT = "VI_ATTR_TCPIP_DEVICE_NAME";
        public const int VI_ATTR_TCPIP_NODELAY = 1073676698;
        public const string VI_ATTR_TCPIP_NODELAY_TEXT = "VI_ATTR_TCPIP_NODELAY";
        public const int VI_ATTR_TCPIP_KEEPALIVE = 1073676699;
        public const string VI_ATTR_TCPIP_KEEPALIVE_TEXT = "VI_ATTR_TCPIP_KEEPALIVE";
        public const int VI_ATTR_4882_COMPLIANT = 1073676703;
        public const string VI_ATTR_4882_COMPLIANT_TEXT = "VI_ATTR_4882_COMPLIANT";
        /// <summary>
        /// The USB ids are spread out. VI_ATTR_USB_SERIAL_NUM is negative (-1073806944), while
        /// INTFC_NUM, PROTOCOL and MAX_INTR_SIZE are positive (1073676705, 711, 719). The
        /// receive-side VI_ATTR_USB_RECV_INTR_SIZE and _DATA sit in the higher band declared later,
        /// one positive and one negative.
        /// </summary>
        public const int VI_ATTR_USB_SERIAL_NUM = -1073806944;
        public const string VI_ATTR_USB_SERIAL_NUM_TEXT = "VI_ATTR_USB_SERIAL_NUM";
        public const int VI_ATTR_USB_INTFC_NUM = 1073676705;
        public const string VI_ATTR_USB_INTFC_NUM_TEXT = "VI_ATTR_USB_INTFC_NUM";
        public const int VI_ATTR_USB_PROTOCOL = 1073676711;
        public const string VI_ATTR_USB_PROTOCOL_TEXT = "VI_ATTR_USB_PROTOCOL";
        public const int VI_ATTR_USB_MAX_INTR_SIZE = 1073676719;
        public const string VI_ATTR_USB_MAX_INTR_SIZE_TEXT = "VI_ATTR_USB_MAX_INTR_SIZE";
        /// <summary>
        /// The PXI ids start at 1073676801. DEV_NUM and FUNC_NUM are 801 and 802, and BUS_NUM and
        /// CHASSIS are 805 and 806. VI_ATTR_PXI_SLOTPATH then breaks the positive run with
        /// -1073806841 before the ids resume at 808 with SLOT_LBUS_LEFT.
        /// </summary>
        public const int VI_ATTR_PXI_DEV_NUM = 1073676801;
        public const string VI_ATTR_PXI_DEV_NUM_TEXT = "VI_ATTR_PXI_DEV_NUM";
        public const int VI_ATTR_PXI_FUNC_NUM = 1073676802;
        public const string VI_ATTR_PXI_FUNC_NUM_TEXT = "VI_ATTR_PXI_FUNC_NUM";
        public const int VI_ATTR_PXI_BUS_NUM = 1073676805;
        public const string VI_ATTR_PXI_BUS_NUM_TEXT = "VI_ATTR_PXI_BUS_NUM";
        public const int VI_ATTR_PXI_CHASSIS = 1073676806;
        public const string VI_ATTR_PXI_CHASSIS_TEXT = "VI_ATTR_PXI_CHASSIS";
        public const int VI_ATTR_PXI_SLOTPATH = -1073806841;
        public const string VI_ATTR_PXI_SLOTPATH_TEXT = "VI_ATTR_PXI_SLOTPATH";
        public const int VI_ATTR_PXI_SLOT_LBUS_LEFT = 1073676808;
        public const string VI_ATTR_PXI_SLOT_LBUS_LEFT_TEXT = "VI_ATTR_PXI_SLOT_LBUS_LEFT";
        public const int VI_ATTR_PXI_SLOT_LBUS_RIGHT = 1073676809;
        public const string VI_ATTR_PXI_SLOT_LBUS_RIGHT_TEXT = "VI_ATTR_PXI_SLOT_LBUS_RIGHT";
        public const int VI_ATTR_PXI_TRIG_BUS = 1073676810;
        public const string VI_ATTR_PXI_TRIG_BUS_TEXT = "VI_ATTR_PXI_TRIG_BUS";
        public const int VI_ATTR_PXI_STAR_TRIG_BUS = 1073676811;
        public const string VI_ATTR_PXI_STAR_TRIG_BUS_TEXT = "VI_ATTR_PXI_STAR_TRIG_BUS";
        public const int VI_ATTR_PXI_STAR_TRIG_LINE = 1073676812;
        public const string VI_ATTR_PXI_STAR_TRIG_LINE_TEXT = "VI_ATTR_PXI_STAR_TRIG_LINE";
        public const int VI_ATTR_PXI_SRC_TRIG_BUS = 1073676813;
        public const string VI_ATTR_PXI_SRC_TRIG_BUS_TEXT = "VI_ATTR_PXI_SRC_TRIG_BUS";
        public const int VI_ATTR_PXI_DEST_TRIG_BUS = 1073676814;
        public const string VI_ATTR_PXI_DEST_TRIG_BUS_TEXT = "VI_ATTR_PXI_DEST_TRIG_BUS";
        /// <summary>
        /// Each BAR-indexed group gives BAR0 to BAR5 six consecutive values, so the id for BAR n is
        /// the group's BAR0 id plus n. For example, VI_ATTR_PXI_MEM_TYPE_BAR3 is 1073676817 + 3 =
        /// 1073676820. The groups themselves start at 1073676817, 833, 840, 849 and 856, so each
        /// group's BAR0 value must come from its own constant.
        /// </summary>
        public const int VI_ATTR_PXI_MEM_TYPE_BAR0 = 1073676817;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR0_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR0";
        public const int VI_ATTR_PXI_MEM_TYPE_BAR1 = 1073676818;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR1_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR1";
        public const int VI_ATTR_PXI_MEM_TYPE_BAR2 = 1073676819;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR2_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR2";
        public const int VI_ATTR_PXI_MEM_TYPE_BAR3 = 1073676820;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR3_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR3";
        public const int VI_ATTR_PXI_MEM_TYPE_BAR4 = 1073676821;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR4_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR4";
        public const int VI_ATTR_PXI_MEM_TYPE_BAR5 = 1073676822;
        public const string VI_ATTR_PXI_MEM_TYPE_BAR5_TEXT = "VI_ATTR_PXI_MEM_TYPE_BAR5";
        /// <summary>
        /// The 32 and 64 base ids form separate groups. VI_ATTR_PXI_MEM_BASE_BAR0_32 is 1073676833
        /// and VI_ATTR_PXI_MEM_BASE_BAR0_64 is 1073676840, seven apart. That distance holds for
        /// every BAR in the two base groups, for example BAR5: 838 and 845.
        /// </summary>
        public const int VI_ATTR_PXI_MEM_BASE_BAR0_32 = 1073676833;
        public const string VI_ATTR_PXI_MEM_BASE_BAR0_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR0_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR1_32 = 1073676834;
        public const string VI_ATTR_PXI_MEM_BASE_BAR1_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR1_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR2_32 = 1073676835;
        public const string VI_ATTR_PXI_MEM_BASE_BAR2_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR2_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR3_32 = 1073676836;
        public const string VI_ATTR_PXI_MEM_BASE_BAR3_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR3_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR4_32 = 1073676837;
        public const string VI_ATTR_PXI_MEM_BASE_BAR4_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR4_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR5_32 = 1073676838;
        public const string VI_ATTR_PXI_MEM_BASE_BAR5_32_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR5_32";
        public const int VI_ATTR_PXI_MEM_BASE_BAR0_64 = 1073676840;
        public const string VI_ATTR_PXI_MEM_BASE_BAR0_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR0_64";
        public const int VI_ATTR_PXI_MEM_BASE_BAR1_64 = 1073676841;
        public const string VI_ATTR_PXI_MEM_BASE_BAR1_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR1_64";
        public const int VI_ATTR_PXI_MEM_BASE_BAR2_64 = 1073676842;
        public const string VI_ATTR_PXI_MEM_BASE_BAR2_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR2_64";
        public const int VI_ATTR_PXI_MEM_BASE_BAR3_64 = 1073676843;
        public const string VI_ATTR_PXI_MEM_BASE_BAR3_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR3_64";
        public const int VI_ATTR_PXI_MEM_BASE_BAR4_64 = 1073676844;
        public const string VI_ATTR_PXI_MEM_BASE_BAR4_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR4_64";
        public const int VI_ATTR_PXI_MEM_BASE_BAR5_64 = 1073676845;
        public const string VI_ATTR_PXI_MEM_BASE_BAR5_64_TEXT = "VI_ATTR_PXI_MEM_BASE_BAR5_64";
        /// <summary>
        /// The size groups follow the same layout. Each size id lies 16 above the matching base id
        /// of the same width: 1073676849 − 1073676833 = 16 for the 32 form, and 1073676856 −
        /// 1073676840 = 16 for the 64 form.
        /// </summary>
        public const int VI_ATTR_PXI_MEM_SIZE_BAR0_32 = 1073676849;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR0_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR0_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR1_32 = 1073676850;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR1_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR1_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR2_32 = 1073676851;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR2_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR2_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR3_32 = 1073676852;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR3_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR3_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR4_32 = 1073676853;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR4_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR4_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR5_32 = 1073676854;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR5_32_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR5_32";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR0_64 = 1073676856;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR0_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR0_64";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR1_64 = 1073676857;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR1_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR1_64";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR2_64 = 1073676858;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR2_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR2_64";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR3_64 = 1073676859;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR3_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR3_64";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR4_64 = 1073676860;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR4_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR4_64";
        public const int VI_ATTR_PXI_MEM_SIZE_BAR5_64 = 1073676861;
        public const string VI_ATTR_PXI_MEM_SIZE_BAR5_64_TEXT = "VI_ATTR_PXI_MEM_SIZE_BAR5_64";
        /// <summary>
        /// VI_ATTR_PXI_IS_EXPRESS through VI_ATTR_PXI_ALLOW_WRITE_COMBINE are seven consecutive
        /// ids, 1073676864 to 1073676870. They are the last PXI ids in the lower band;
        /// VI_ATTR_PXI_RECV_INTR_SEQ and _DATA sit in the higher band further down.
        /// </summary>
        public const int VI_ATTR_PXI_IS_EXPRESS = 1073676864;
        public const string VI_ATTR_PXI_IS_EXPRESS_TEXT = "VI_ATTR_PXI_IS_EXPRESS";
        public const int VI_ATTR_PXI_SLOT_LWIDTH = 1073676865;
        public const string VI_ATTR_PXI_SLOT_LWIDTH_TEXT = "VI_ATTR_PXI_SLOT_LWIDTH";
        public const int VI_ATTR_PXI_MAX_LWIDTH = 1073676866;
        public const string VI_ATTR_PXI_MAX_LWIDTH_TEXT = "VI_ATTR_PXI_MAX_LWIDTH";
        public const int VI_ATTR_PXI_ACTUAL_LWIDTH = 1073676867;
        public const string VI_ATTR_PXI_ACTUAL_LWIDTH_TEXT = "VI_ATTR_PXI_ACTUAL_LWIDTH";
        public const int VI_ATTR_PXI_DSTAR_BUS = 1073676868;
        public const string VI_ATTR_PXI_DSTAR_BUS_TEXT = "VI_ATTR_PXI_DSTAR_BUS";
        public const int VI_ATTR_PXI_DSTAR_SET = 1073676869;
        public const string VI_ATTR_PXI_DSTAR_SET_TEXT = "VI_ATTR_PXI_DSTAR_SET";
        public const int VI_ATTR_PXI_ALLOW_WRITE_COMBINE = 1073676870;
        public const string VI_ATTR_PXI_ALLOW_WRITE_COMBINE_TEXT = "VI_ATTR_PXI_ALLOW_WRITE_COMBINE";
        /// <summary>
        /// The four HISLIP ids occupy 1073677056 to 1073677059, a jump of 186 above the last PXI
        /// id. They carry the TCPIP prefix but are far from the other TCPIP ids near 1073676695.
        /// </summary>
        public const int VI_ATTR_TCPIP_HISLIP_OVERLAP_EN = 1073677056;
        public const string VI_ATTR_TCPIP_HISLIP_OVERLAP_EN_TEXT = "VI_ATTR_TCPIP_HISLIP_OVERLAP_EN";
        public const int VI_ATTR_TCPIP_HISLIP_VERSION = 1073677057;
        public const string VI_ATTR_TCPIP_HISLIP_VERSION_TEXT = "VI_ATTR_TCPIP_HISLIP_VERSION";
        public const int VI_ATTR_TCPIP_HISLIP_MAX_MESSAGE_KB = 1073677058;
        public const string VI_ATTR_TCPIP_HISLIP_MAX_MESSAGE_KB_TEXT = "VI_ATTR_TCPIP_HISLIP_MAX_MESSAGE_KB";
        public const int VI_ATTR_TCPIP_IS_HISLIP = 1073677059;
        public const string VI_ATTR_TCPIP_IS_HISLIP_TEXT = "VI_ATTR_TCPIP_IS_HISLIP";
        /// <summary>
        /// From VI_ATTR_JOB_ID (1073692678), the attribute ids move to a second band about 16,000
        /// above the first. The ids through VI_ATTR_PXI_RECV_INTR_DATA, and VI_ATTR_RET_COUNT_64,
        /// all sit there. A range check tuned to the lower band would reject them.
        /// </summary>
        public const int VI_ATTR_JOB_ID = 1073692678;
        public const string VI_ATTR_JOB_ID_TEXT = "VI_ATTR_JOB_ID";
        public const int VI_ATTR_EVENT_TYPE = 1073692688;
        public const string VI_ATTR_EVENT_TYPE_TEXT = "VI_ATTR_EVENT_TYPE";
        public const int VI_ATTR_SIGP_STATUS_ID = 1073692689;
        public const string VI_ATTR_SIGP_STATUS_ID_TEXT = "VI_ATTR_SIGP_STATUS_ID";
        public const int VI_ATTR_RECV_TRIG_ID = 1073692690;
        public const string VI_ATTR_RECV_TRIG_ID_TEXT = "VI_ATTR_RECV_TRIG_ID";
        public const int VI_ATTR_INTR_STATUS_ID = 1073692707;
        public const string VI_ATTR_INTR_STATUS_ID_TEXT = "VI_ATTR_INTR_STATUS_ID";
        /// <summary>
        /// VI_ATTR_STATUS is an attribute id, 1073692709, not a status value. Comparing it with
        /// VI_SUCCESS or the error codes mixes the two kinds of number.
        /// </summary>
        public const int VI_ATTR_STATUS = 1073692709;
        public const string VI_ATTR_STATUS_TEXT = "VI_ATTR_STATUS";
        /// <summary>
        /// VI_ATTR_RET_COUNT_32 (1073692710) and VI_ATTR_RET_COUNT_64 (1073692712) are two apart,
        /// with VI_ATTR_BUFFER (1073692711) between them. VI_ATTR_RET_COUNT_64 is nevertheless
        /// declared much later, with the other 64 ids.
        /// </summary>
        public const int VI_ATTR_RET_COUNT_32 = 1073692710;
        public const string VI_ATTR_RET_COUNT_32_TEXT = "VI_ATTR_RET_COUNT_32";
        public const int VI_ATTR_BUFFER = 1073692711;
        public const string VI_ATTR_BUFFER_TEXT = "VI_ATTR_BUFFER";
        public const int VI_ATTR_RECV_INTR_LEVEL = 1073692737;
        public const string VI_ATTR_RECV_INTR_LEVEL_TEXT = "VI_ATTR_RECV_INTR_LEVEL";
        /// <summary>
        /// VI_ATTR_OPER_NAME (-1073790910) and VI_ATTR_RECV_TCPIP_ADDR (-1073790568) are negative
        /// ids in the second band, far from the negative ids of the first band near -1073807000. No
        /// single negative range covers all attribute ids.
        /// </summary>
        public const int VI_ATTR_OPER_NAME = -1073790910;
        public const string VI_ATTR_OPER_NAME_TEXT = "VI_ATTR_OPER_NAME";
        public const int VI_ATTR_GPIB_RECV_CIC_STATE = 1073693075;
        public const string VI_ATTR_GPIB_RECV_CIC_STATE_TEXT = "VI_ATTR_GPIB_RECV_CIC_STATE";
        public const int VI_ATTR_RECV_TCPIP_ADDR = -1073790568;
        public const string VI_ATTR_RECV_TCPIP_ADDR_TEXT = "VI_ATTR_RECV_TCPIP_ADDR";
        public const int VI_ATTR_USB_RECV_INTR_SIZE = 1073693104;
        public const string VI_ATTR_USB_RECV_INTR_SIZE_TEXT = "VI_ATTR_USB_RECV_INTR_SIZE";
        public const int VI_ATTR_USB_RECV_INTR_DATA = -1073790543;
        public const string VI_ATTR_USB_RECV_INTR_DATA_TEXT = "VI_ATTR_USB_RECV_INTR_DATA";
        /// <summary>
        /// VI_ATTR_PXI_RECV_INTR_SEQ and VI_ATTR_PXI_RECV_INTR_DATA are adjacent (1073693248,
        /// 1073693249). They are the highest positive values in this class.
        /// </summary>
        public const int VI_ATTR_PXI_RECV_INTR_SEQ = 1073693248;
        public const string VI_ATTR_PXI_RECV_INTR_SEQ_TEXT = "VI_ATTR_PXI_RECV_INTR_SEQ";
        public const int VI_ATTR_PXI_RECV_INTR_DATA = 1073693249;
        public const string VI_ATTR_PXI_RECV_INTR_DATA_TEXT = "VI_ATTR_PXI_RECV_INTR_DATA";
        /// <summary>
        /// The 64 ids are grouped here rather than beside their 32 partners, so declaration order
        /// stops following value order. VI_ATTR_USER_DATA_64 (1073676298) comes right after
        /// VI_ATTR_PXI_RECV_INTR_DATA (1073693249). The pairs, 32 then 64, are: USER_DATA 295/298,
        /// RET_COUNT 1073692710/712, WIN_BASE_ADDR 440/443, WIN_SIZE 442/444, MEM_BASE 461/496 and
        /// MEM_SIZE 509/497.
        /// </summary>
        public const int VI_ATTR_USER_DATA_64 = 1073676298;
        public const string VI_ATTR_USER_DATA_64_TEXT = "VI_ATTR_USER_DATA_64";
        public const int VI_ATTR_RET_COUNT_64 = 1073692712;
        public const string VI_ATTR_RET_COUNT_64_TEXT = "VI_ATTR_RET_COUNT_64";
        /// <summary>
        /// VI_ATTR_WIN_BASE_ADDR_64 (1073676443) equals VI_SUCCESS_SYNC. VI_ATTR_WIN_SIZE_64
        /// (1073676444) matches no success or warning code. Together with the clashes above, seven
        /// attribute ids in this class share a value with a status code.
        /// </summary>
        public const int VI_ATTR_WIN_BASE_ADDR_64 = 1073676443;
        public const string VI_ATTR_WIN_BASE_ADDR_64_TEXT = "VI_ATTR_WIN_BASE_ADDR_64";
        public const int VI_ATTR_WIN_SIZE_64 = 1073676444;
        public const string VI_ATTR_WIN_SIZE_64_TEXT = "VI_ATTR_WIN_SIZE_64";
        public const int VI_ATTR_MEM_BASE_64 = 1073676496;
        public const string VI_ATTR_MEM_BASE_64_TEXT = "VI_ATTR_MEM_BASE_64";
        public const int VI_ATTR_MEM_SIZE_64 = 1073676497;
        public const string VI_ATTR_MEM_SIZE_64_TEXT = "VI_ATTR_MEM_SIZE_64";
        /// <summary>
        /// Success codes begin here. All are positive, from 1073676290 to 1073676443. Warnings use
        /// the same band: VI_WARN_QUEUE_OVERFLOW at 1073676300 lies between VI_SUCCESS_MAX_CNT
        /// (294) and VI_SUCCESS_DEV_NPRESENT (413). Telling a success from a warning therefore
        /// needs the exact constant, not a sign or range check.
        /// </summary>
        public const int VI_SUCCESS_EVENT_EN = 1073676290;
        public const string VI_SUCCESS_EVENT_EN_TEXT = "VI_SUCCESS_EVENT_EN";
        public const int VI_SUCCESS_EVENT_DIS = 1073676291;
        public const string VI_SUCCESS_EVENT_DIS_TEXT = "VI_SUCCESS_EVENT_DIS";
        public const int VI_SUCCESS_QUEUE_EMPTY = 1073676292;
        public const string VI_SUCCESS_QUEUE_EMPTY_TEXT = "VI_SUCCESS_QUEUE_EMPTY";
        public const int VI_SUCCESS_TERM_CHAR = 1073676293;
        public const string VI_SUCCESS_TERM_CHAR_TEXT = "VI_SUCCESS_TERM_CHAR";
        /// <summary>
        /// Every success code here differs from VI_SUCCESS. A test written as status == VI_SUCCESS
        /// rejects results such as VI_SUCCESS_MAX_CNT (1073676294). A test of status &gt;= 0
        /// accepts them, but also accepts every warning.
        /// </summary>
        public const int VI_SUCCESS_MAX_CNT = 1073676294;
        public const string VI_SUCCESS_MAX_CNT_TEXT = "VI_SUCCESS_MAX_CNT";
        public const int VI_SUCCESS_DEV_NPRESENT = 1073676413;
        public const string VI_SUCCESS_DEV_NPRESENT_TEXT = "VI_SUCCESS_DEV_NPRESENT";
        public const int VI_SUCCESS_TRIG_MAPPED = 1073676414;
        public const string VI_SUCCESS_TRIG_MAPPED_TEXT = "VI_SUCCESS_TRIG_MAPPED";
        public const int VI_SUCCESS_QUEUE_NEMPTY = 1073676416;
        public const string VI_SUCCESS_QUEUE_NEMPTY_TEXT = "VI_SUCCESS_QUEUE_NEMPTY";
        /// <summary>
        /// VI_SUCCESS_NCHAIN, NESTED_SHARED, NESTED_EXCLUSIVE and SYNC take the four consecutive
        /// values 1073676440 to 1073676443. Of these, only NESTED_SHARED at 1073676441 is not also
        /// an attribute id.
        /// </summary>
        public const int VI_SUCCESS_NCHAIN = 1073676440;
        public const string VI_SUCCESS_NCHAIN_TEXT = "VI_SUCCESS_NCHAIN";
        public const int VI_SUCCESS_NESTED_SHARED = 1073676441;
        public const string VI_SUCCESS_NESTED_SHARED_TEXT = "VI_SUCCESS_NESTED_SHARED";
        public const int VI_SUCCESS_NESTED_EXCLUSIVE = 1073676442;
        public const string VI_SUCCESS_NESTED_EXCLUSIVE_TEXT = "VI_SUCCESS_NESTED_EXCLUSIVE";
        public const int VI_SUCCESS_SYNC = 1073676443;
        public const string VI_SUCCESS_SYNC_TEXT = "VI_SUCCESS_SYNC";
        /// <summary>
        /// Warnings are positive like success codes and span 1073676300 to 1073676457. No two
        /// warnings are equal to each other or to a success code. One lookup over the success and
        /// warning names therefore gives each of their values exactly one label.
        /// </summary>
        public const int VI_WARN_QUEUE_OVERFLOW = 1073676300;
        public const string VI_WARN_QUEUE_OVERFLOW_TEXT = "VI_WARN_QUEUE_OVERFLOW";
        public const int VI_WARN_CONFIG_NLOADED = 1073676407;
        public const string VI_WARN_CONFIG_NLOADED_TEXT = "VI_WARN_CONFIG_NLOADED";
        public const int VI_WARN_NULL_OBJECT = 1073676418;
        public const string VI_WARN_NULL_OBJECT_TEXT = "VI_WARN_NULL_OBJECT";
        public const int VI_WARN_NSUP_ATTR_STATE = 1073676420;
        public const string VI_WARN_NSUP_ATTR_STATE_TEXT = "VI_WARN_NSUP_ATTR_STATE";
        /// <summary>
        /// VI_WARN_UNKNOWN_STATUS names one particular value, 1073676421. It does not stand for
        /// every code missing from this class, so a label lookup still needs its own default for
        /// values not declared here.
        /// </summary>
        public const int VI_WARN_UNKNOWN_STATUS = 1073676421;
        public const string VI_WARN_UNKNOWN_STATUS_TEXT = "VI_WARN_UNKNOWN_STATUS";
        public const int VI_WARN_NSUP_BUF = 1073676424;
        public const string VI_WARN_NSUP_BUF_TEXT = "VI_WARN_NSUP_BUF";
        public const int VI_WARN_EXT_FUNC_NIMPL = 1073676457;
        public const string VI_WARN_EXT_FUNC_NIMPL_TEXT = "VI_WARN_EXT_FUNC_NIMPL";
        /// <summary>
        /// Error codes begin here. All are negative, from -1073807360 to -1073807192, and they are
        /// declared in ascending order with gaps: -1073807343 is followed by -1073807342, but
        /// -1073807338 by -1073807333. Because of the gaps, the errors cannot be listed by stepping
        /// through the range; each must be named.
        /// </summary>
        public const int VI_ERROR_SYSTEM_ERROR = -1073807360;
        public const string VI_ERROR_SYSTEM_ERROR_TEXT = "VI_ERROR_SYSTEM_ERROR";
        public const int VI_ERROR_INV_OBJECT = -1073807346;
        public const string VI_ERROR_INV_OBJECT_TEXT = "VI_ERROR_INV_OBJECT";
        public const int VI_ERROR_RSRC_LOCKED = -1073807345;
        public const string VI_ERROR_RSRC_LOCKED_TEXT = "VI_ERROR_RSRC_LOCKED";
        public const int VI_ERROR_INV_EXPR = -1073807344;
        public const string VI_ERROR_INV_EXPR_TEXT = "VI_ERROR_INV_EXPR";
        public const int VI_ERROR_RSRC_NFOUND = -1073807343;
        public const string VI_ERROR_RSRC_NFOUND_TEXT = "VI_ERROR_RSRC_NFOUND";
        public const int VI_ERROR_INV_RSRC_NAME = -1073807342;
        public const string VI_ERROR_INV_RSRC_NAME_TEXT = "VI_ERROR_INV_RSRC_NAME";
        public const int VI_ERROR_INV_ACC_MODE = -1073807341;
        public const string VI_ERROR_INV_ACC_MODE_TEXT = "VI_ERROR_INV_ACC_MODE";
        /// <summary>
        /// VI_ERROR_TMO sits between VI_ERROR_INV_ACC_MODE (-1073807341) and
        /// VI_ERROR_CLOSING_FAILED (-1073807338). The skipped value -1073807340 has no name in this
        /// class and would fall to whatever default a lookup uses.
        /// </summary>
        public const int VI_ERROR_TMO = -1073807339;
        public const string VI_ERROR_TMO_TEXT = "VI_ERROR_TMO";
        public const int VI_ERROR_CLOSING_FAILED = -1073807338;
        public const string VI_ERROR_CLOSING_FAILED_TEXT = "VI_ERROR_CLOSING_FAILED";
        public const int VI_ERROR_INV_DEGREE = -1073807333;
        public const string VI_ERROR_INV_DEGREE_TEXT = "VI_ERROR_INV_DEGREE";
        public const int VI_ERROR_INV_JOB_ID = -1073807332;
        public const string VI_ERROR_INV_JOB_ID_TEXT = "VI_ERROR_INV_JOB_ID";
        public const int VI_ERROR_NSUP_ATTR = -1073807331;
        public const string VI_ERROR_NSUP_ATTR_TEXT = "VI_ERROR_NSUP_ATTR";
        /// <summary>
        /// VI_ERROR_NSUP_ATTR_STATE (-1073807330) and VI_WARN_NSUP_ATTR_STATE (1073676420) share a
        /// name ending but differ in sign and block. A check for one never matches the other's
        /// value.
        /// </summary>
        public const int VI_ERROR_NSUP_ATTR_STATE = -1073807330;
        public const string VI_ERROR_NSUP_ATTR_STATE_TEXT = "VI_ERROR_NSUP_ATTR_STATE";
        public const int VI_ERROR_ATTR_READONLY = -1073807329;
        public const string VI_ERROR_ATTR_READONLY_TEXT = "VI_ERROR_ATTR_READONLY";
        public const int VI_ERROR_INV_LOCK_TYPE = -1073807328;
        public const string VI_ERROR_INV_LOCK_TYPE_TEXT = "VI_ERROR_INV_LOCK_TYPE";
        public const int VI_ERROR_INV_ACCESS_KEY = -1073807327;
        public const string VI_ERROR_INV_ACCESS_KEY_TEXT = "VI_ERROR_INV_ACCESS_KEY";
        public const int VI_ERROR_INV_EVENT = -1073807322;
        public const string VI_ERROR_INV_EVENT_TEXT = "VI_ERROR_INV_EVENT";
        public const int VI_ERROR_INV_MECH = -1073807321;
        public const string VI_ERROR_INV_MECH_TEXT = "VI_ERROR_INV_MECH";
        public const int VI_ERROR_HNDLR_NINSTALLED = -1073807320;
        public const string VI_ERROR_HNDLR_NINSTALLED_TEXT = "VI_ERROR_HNDLR_NINSTALLED";
        public const int VI_ERROR_INV_HNDLR_REF = -1073807319;
        public const string VI_ERROR_INV_HNDLR_REF_TEXT = "VI_ERROR_INV_HNDLR_REF";
        public const int VI_ERROR_INV_CONTEXT = -1073807318;
        public const string VI_ERROR_INV_CONTEXT_TEXT = "VI_ERROR_INV_CONTEXT";
        public const int VI_ERROR_NENABLED = -1073807313;
        public const string VI_ERROR_NENABLED_TEXT = "VI_ERROR_NENABLED";
        public const int VI_ERROR_ABORT = -1073807312;
        public const string VI_ERROR_ABORT_TEXT = "VI_ERROR_ABORT";
        /// <summary>
        /// The four protocol-violation errors take consecutive values, -1073807308 to -1073807305.
        /// They are followed directly by VI_ERROR_BERR (-1073807304) and VI_ERROR_IN_PROGRESS
        /// (-1073807303).
        /// </summary>
        public const int VI_ERROR_RAW_WR_PROT_VIOL = -1073807308;
        public const string VI_ERROR_RAW_WR_PROT_VIOL_TEXT = "VI_ERROR_RAW_WR_PROT_VIOL";
        public const int VI_ERROR_RAW_RD_PROT_VIOL = -1073807307;
        public const string VI_ERROR_RAW_RD_PROT_VIOL_TEXT = "VI_ERROR_RAW_RD_PROT_VIOL";
        public const int VI_ERROR_OUTP_PROT_VIOL = -1073807306;
        public const string VI_ERROR_OUTP_PROT_VIOL_TEXT = "VI_ERROR_OUTP_PROT_VIOL";
        public const int VI_ERROR_INP_PROT_VIOL = -1073807305;
        public const string VI_ERROR_INP_PROT_VIOL_TEXT = "VI_ERROR_INP_PROT_VIOL";
        public const int VI_ERROR_BERR = -1073807304;
        public const string VI_ERROR_BERR_TEXT = "VI_ERROR_BERR";
        public const int VI_ERROR_IN_PROGRESS = -1073807303;
        public const string VI_ERROR_IN_PROGRESS_TEXT = "VI_ERROR_IN_PROGRESS";
        public const int VI_ERROR_INV_SETUP = -1073807302;
        public const string VI_ERROR_INV_SETUP_TEXT = "VI_ERROR_INV_SETUP";
        public const int VI_ERROR_QUEUE_ERROR = -1073807301;
        public const string VI_ERROR_QUEUE_ERROR_TEXT = "VI_ERROR_QUEUE_ERROR";
        public const int VI_ERROR_ALLOC = -1073807300;
        public const string VI_ERROR_ALLOC_TEXT = "VI_ERROR_ALLOC";
        public const int VI_ERROR_INV_MASK = -1073807299;
        public const string VI_ERROR_INV_MASK_TEXT = "VI_ERROR_INV_MASK";
        /// <summary>
        /// VI_ERROR_IO (-1073807298) and VI_ERROR_INV_FMT (-1073807297) are adjacent. -1073807296
        /// is skipped before VI_ERROR_NSUP_FMT (-1073807295).
        /// </summary>
        public const int VI_ERROR_IO = -1073807298;
        public const string VI_ERROR_IO_TEXT = "VI_ERROR_IO";
        public const int VI_ERROR_INV_FMT = -1073807297;
        public const string VI_ERROR_INV_FMT_TEXT = "VI_ERROR_INV_FMT";
        public const int VI_ERROR_NSUP_FMT = -1073807295;
        public const string VI_ERROR_NSUP_FMT_TEXT = "VI_ERROR_NSUP_FMT";
        public const int VI_ERROR_LINE_IN_USE = -1073807294;
        public const string VI_ERROR_LINE_IN_USE_TEXT = "VI_ERROR_LINE_IN_USE";
        public const int VI_ERROR_LINE_NRESERVED = -1073807293;
        public const string VI_ERROR_LINE_NRESERVED_TEXT = "VI_ERROR_LINE_NRESERVED";
        public const int VI_ERROR_NSUP_MODE = -1073807290;
        public const string VI_ERROR_NSUP_MODE_TEXT = "VI_ERROR_NSUP_MODE";
        public const int VI_ERROR_SRQ_NOCCURRED = -1073807286;
        public const string VI_ERROR_SRQ_NOCCURRED_TEXT = "VI_ERROR_SRQ_NOCCURRED";
        public const int VI_ERROR_INV_SPACE = -1073807282;
        public const string VI_ERROR_INV_SPACE_TEXT = "VI_ERROR_INV_SPACE";
        public const int VI_ERROR_INV_OFFSET = -1073807279;
        public const string VI_ERROR_INV_OFFSET_TEXT = "VI_ERROR_INV_OFFSET";
        public const int VI_ERROR_INV_WIDTH = -1073807278;
        public const string VI_ERROR_INV_WIDTH_TEXT = "VI_ERROR_INV_WIDTH";
        public const int VI_ERROR_NSUP_OFFSET = -1073807276;
        public const string VI_ERROR_NSUP_OFFSET_TEXT = "VI_ERROR_NSUP_OFFSET";
        public const int VI_ERROR_NSUP_VAR_WIDTH = -1073807275;
        public const string VI_ERROR_NSUP_VAR_WIDTH_TEXT = "VI_ERROR_NSUP_VAR_WIDTH";
        public const int VI_ERROR_WINDOW_NMAPPED = -1073807273;
        public const string VI_ERROR_WINDOW_NMAPPED_TEXT = "VI_ERROR_WINDOW_NMAPPED";
        public const int VI_ERROR_RESP_PENDING = -1073807271;
        public const string VI_ERROR_RESP_PENDING_TEXT = "VI_ERROR_RESP_PENDING";
        public const int VI_ERROR_NLISTENERS = -1073807265;
        public const string VI_ERROR_NLISTENERS_TEXT = "VI_ERROR_NLISTENERS";
        public const int VI_ERROR_NCIC = -1073807264;
        public const string VI_ERROR_NCIC_TEXT = "VI_ERROR_NCIC";
        public const int VI_ERROR_NSYS_CNTLR = -1073807263;
        public const string VI_ERROR_NSYS_CNTLR_TEXT = "VI_ERROR_NSYS_CNTLR";
        public const int VI_ERROR_NSUP_OPER = -1073807257;
        public const string VI_ERROR_NSUP_OPER_TEXT = "VI_ERROR_NSUP_OPER";
        public const int VI_ERROR_INTR_PENDING = -1073807256;
        public const string VI_ERROR_INTR_PENDING_TEXT = "VI_ERROR_INTR_PENDING";
        /// <summary>
        /// The three ASRL errors are consecutive, -1073807254 to -1073807252. They are the only
        /// ASRL names in the negative range.
        /// </summary>
        public const int VI_ERROR_ASRL_PARITY = -1073807254;
        public const string VI_ERROR_ASRL_PARITY_TEXT = "VI_ERROR_ASRL_PARITY";
        public const int VI_ERROR_ASRL_FRAMING = -1073807253;
        public const string VI_ERROR_ASRL_FRAMING_TEXT = "VI_ERROR_ASRL_FRAMING";
        public const int VI_ERROR_ASRL_OVERRUN = -1073807252;
        public const string VI_ERROR_ASRL_OVERRUN_TEXT = "VI_ERROR_ASRL_OVERRUN";
        public const int VI_ERROR_TRIG_NMAPPED = -1073807250;
        public const string VI_ERROR_TRIG_NMAPPED_TEXT = "VI_ERROR_TRIG_NMAPPED";
        public const int VI_ERROR_NSUP_ALIGN_OFFSET = -1073807248;
        public const string VI_ERROR_NSUP_ALIGN_OFFSET_TEXT = "VI_ERROR_NSUP_ALIGN_OFFSET";
        public const int VI_ERROR_USER_BUF = -1073807247;
        public const string VI_ERROR_USER_BUF_TEXT = "VI_ERROR_USER_BUF";
        /// <summary>
        /// VI_ERROR_RSRC_BUSY shares -1073807246 with VI_ATTR_MANF_NAME. It is the only error code
        /// in this class equal to an attribute id.
        /// </summary>
        public const int VI_ERROR_RSRC_BUSY = -1073807246;
        public const string VI_ERROR_RSRC_BUSY_TEXT = "VI_ERROR_RSRC_BUSY";
        public const int VI_ERROR_NSUP_WIDTH = -1073807242;
        public const string VI_ERROR_NSUP_WIDTH_TEXT = "VI_ERROR_NSUP_WIDTH";
        /// <summary>
        /// VI_ERROR_INV_PARAMETER (-1073807240) is one above VI_ATTR_MODEL_NAME (-1073807241), so
        /// the two differ by a single unit while meaning unrelated things.
        /// </summary>
        public const int VI_ERROR_INV_PARAMETER = -1073807240;
        public const string VI_ERROR_INV_PARAMETER_TEXT = "VI_ERROR_INV_PARAMETER";
        public const int VI_ERROR_INV_PROT = -1073807239;
        public const string VI_ERROR_INV_PROT_TEXT = "VI_ERROR_INV_PROT";
        public const int VI_ERROR_INV_SIZE = -1073807237;
        public const string VI_ERROR_INV_SIZE_TEXT = "VI_ERROR_INV_SIZE";
        public const int VI_ERROR_WINDOW_MAPPED = -1073807232;
        public const string VI_ERROR_WINDOW_MAPPED_TEXT = "VI_ERROR_WINDOW_MAPPED";
        public const int VI_ERROR_NIMPL_OPER = -1073807231;
        public const string VI_ERROR_NIMPL_OPER_TEXT = "VI_ERROR_NIMPL_OPER";
        public const int VI_ERROR_INV_LENGTH = -1073807229;
        public const string VI_ERROR_INV_LENGTH_TEXT = "VI_ERROR_INV_LENGTH";
        public const int VI_ERROR_INV_MODE = -1073807215;
        public const string VI_ERROR_INV_MODE_TEXT = "VI_ERROR_INV_MODE";
        public const int VI_ERROR_SESN_NLOCKED = -1073807204;
        public const string VI_ERROR_SESN_NLOCKED_TEXT = "VI_ERROR_SESN_NLOCKED";
        public const int VI_ERROR_MEM_NSHARED = -1073807203;
        public const string VI_ERROR_MEM_NSHARED_TEXT = "VI_ERROR_MEM_NSHARED";
        public const int VI_ERROR_LIBRARY_NFOUND = -1073807202;
        public const string VI_ERROR_LIBRARY_NFOUND_TEXT = "VI_ERROR_LIBRARY_NFOUND";
        public const int VI_ERROR_NSUP_INTR = -1073807201;
        public const string VI_ERROR_NSUP_INTR_TEXT = "VI_ERROR_NSUP_INTR";
        public const int VI_ERROR_INV_LINE = -1073807200;
        public const string VI_ERROR_INV_LINE_TEXT = "VI_ERROR_INV_LINE";
        public const int VI_ERROR_FILE_ACCESS = -1073807199;
        public const string VI_ERROR_FILE_ACCESS_TEXT = "VI_ERROR_FILE_ACCESS";
        public const int VI_ERROR_FILE_IO = -1073807198;
        public const string VI_ERROR_FILE_IO_TEXT = "VI_ERROR_FILE_IO";
        public const int VI_ERROR_NSUP_LINE = -1073807197;
        public const string VI_ERROR_NSUP_LINE_TEXT = "VI_ERROR_NSUP_LINE";
        public const int VI_ERROR_NSUP_MECH = -1073807196;
        public const string VI_ERROR_NSUP_MECH_TEXT = "VI_ERROR_NSUP_MECH";
        public const int VI_ERROR_INTF_NUM_NCONFIG = -1073807195;
        public const string VI_ERROR_INTF_NUM_NCONFIG_TEXT = "VI_ERROR_INTF_NUM_NCONFIG";
        /// <summary>
        /// VI_ERROR_CONN_LOST (-1073807194) and VI_ERROR_NPERMISSION (-1073807192) close the error
        /// block, with -1073807193 between them unnamed. VI_ERROR_NPERMISSION is the highest error
        /// declared, so every error in this class is at most -1073807192.
        /// </summary>
        public const int VI_ERROR_CONN_LOST = -1073807194;
        public const string VI_ERROR_CONN_LOST_TEXT = "VI_ERROR_CONN_LOST";
        public const int VI_ERROR_NPERMISSION = -1073807192;
        public const string VI_ERROR_NPERMISSION_TEXT = "VI_ERROR_NPERMISSION";
    }
}
