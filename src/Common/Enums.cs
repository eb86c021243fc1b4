namespace RENBEMEX.Common
{
    /// <summary>
    /// MIS receives the exchange feed from MSMQ; SBS receives it over TCP from an MIS or another SBS.
    /// </summary>
    public enum StartUpMode
    {
        MIS,
        SBS
    }

    /// <summary>
    /// NonUses and SBS_TCPIPDistributor deliver by TCP only, SBS_UDPDistributor by UDP only, the
    /// other three by both.
    /// </summary>
    public enum FeedHandlerType
    {
        NonUses,
        SBS_TCPIPDistributor,
        SBS_UDPDistributor,
        MIS__TCPIPUDPDistributor,
        ReservedFeedHandler,
        SharedFeedHandler
    }

    /// <summary>
    /// The MarketSegmentId of a packet header.
    /// </summary>
    public enum MarketSegmentIds
    {
        _NSE_EQ = 1,
        _NSE_FO = 2,
        _BSE_EQ = 3,
        _BSE_FO = 4,
        _MCX_FUT_COM = 5,
        _MCX_SPOT_COM = 6,
        _NCDEX_FUT_COM = 7,
        _NCDEX_SPOT_COM = 8,
        _NSEL_SPOT = 9,
        _NSEL_FUT = 10,
        _MCXSX_FUT_COM = 11,
        _MCXSX_SPOT_COM = 12,
        _MSE_SPOT = 13,
        _MCXSX_EQ = 14,
        _MCXSX_FO = 15,
        _DSE_SPOT_COM = 16,
        _DSE_EQ = 17,
        _DSE_FO = 18,
        _NMCE_FUT_COM = 19,
        _NMCE_SPOT_COM = 20,
        _NSECDS_FO = 21,
        _NSECDS_SPOT = 22,
        _DGCX_FO = 23,
        _DGCX_SPOT = 24,
        _SMX_FO = 25,
        _SMX_SPOT = 26,
        _GBOT_FUT = 27,
        _DFM_EQ = 28,
        _ADX_EQ = 29,
        _ACE_FUT_COM = 30,
        _ACE_SPOT_COM = 31,
        _OFS = 32,
        _NSE_FIM = 33,
        _MCXSX_FIM = 34,
        _BSE_CURRENCY = 35,
        _BSE_UNDERLYING = 36,
        _UCX_FO = 0x8000,
        _UCX_SPOT = 0x8001,
        _BFX_FO = 0x40000,
        _BFX_SPOT = 0x40001
    }
}
