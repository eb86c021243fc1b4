/*
 * Keeps one public long counter per exchange group and one per packet kind. Count increments them
 * atomically for each packet passed to InternalStore.Add. The first switch folds the
 * MarketSegmentId into an exchange counter, and several segment ids share one counter. The second
 * switch maps the trans code to a kind counter. ToString finds its counters by reflection, so any
 * public field added here appears in the report.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using RENBEMEX.Common;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.ODIN.MISServer.Left.Storage
{
    /// <summary>
    /// Packets received, counted by exchange (from the MarketSegmentId) and by trans code.
    /// </summary>
    public class PacketsInfo
    {
        /// <summary>
        /// These are fields, not properties, because Interlocked.Increment needs them by ref.
        /// Readers take no lock, so a value they read may lag increments running at the same time.
        /// </summary>
        public long CountBSEEQ, CountBSEDerv, CountBSECurrency, CountNSEEQ, CountNSEDerv, CountMCXCom,
            CountNCDEX, CountNSELSpot, CountMCXSX, CountNSX, CountMSEEQ, CountMSEDerv, CountDSEEq,
            CountNMCEFUT, CountUCX, CountBFX, CountDGCX, CountSMX, CountGBOT, CountDFM_EQ, CountADX_EQ,
            CountACE_FUT, CountACE_SPOT, CountMISC_MARKET, CountNSE_EQ_DEBT, CountMCXSX_EQ_FIM;

        /// <summary>
        /// Others counts only Indices packets. UnKnown counts every code the second switch does not
        /// name.
        /// </summary>
        public long MBOBMP, DPR, BhavCopy, News, Others, UnKnown;

        public void Count(MISPacket packet)
        {
            // A segment id with no case, including a value not defined in MarketSegmentIds,
            // increments no exchange counter. The exchange counters can therefore sum to less than
            // PacketsRecd.
            switch ((MarketSegmentIds)packet.MarketSegmentId)
            {
                case MarketSegmentIds._BSE_EQ:
                // BSE equity and its underlying segment share CountBSEEQ.
                case MarketSegmentIds._BSE_UNDERLYING: Interlocked.Increment(ref CountBSEEQ); break;
                case MarketSegmentIds._BSE_FO: Interlocked.Increment(ref CountBSEDerv); break;
                case MarketSegmentIds._BSE_CURRENCY: Interlocked.Increment(ref CountBSECurrency); break;
                case MarketSegmentIds._NSE_EQ: Interlocked.Increment(ref CountNSEEQ); break;
                case MarketSegmentIds._NSE_FO: Interlocked.Increment(ref CountNSEDerv); break;
                case MarketSegmentIds._MCX_FUT_COM:
                case MarketSegmentIds._MCX_SPOT_COM: Interlocked.Increment(ref CountMCXCom); break;
                case MarketSegmentIds._NCDEX_FUT_COM:
                case MarketSegmentIds._NCDEX_SPOT_COM: Interlocked.Increment(ref CountNCDEX); break;
                case MarketSegmentIds._NSEL_SPOT:
                // Both NSEL segments, spot and futures, go to CountNSELSpot.
                case MarketSegmentIds._NSEL_FUT: Interlocked.Increment(ref CountNSELSpot); break;
                case MarketSegmentIds._MCXSX_FUT_COM:
                case MarketSegmentIds._MCXSX_SPOT_COM: Interlocked.Increment(ref CountMCXSX); break;
                case MarketSegmentIds._NSECDS_FO:
                case MarketSegmentIds._NSECDS_SPOT: Interlocked.Increment(ref CountNSX); break;
                case MarketSegmentIds._MCXSX_EQ:
                // MCXSX equity and MSE spot share CountMSEEQ, while MCXSX F&O goes to
                // CountMSEDerv.
                case MarketSegmentIds._MSE_SPOT: Interlocked.Increment(ref CountMSEEQ); break;
                case MarketSegmentIds._MCXSX_FO: Interlocked.Increment(ref CountMSEDerv); break;
                case MarketSegmentIds._DSE_EQ:
                case MarketSegmentIds._DSE_FO:
                // All three DSE segments share CountDSEEq.
                case MarketSegmentIds._DSE_SPOT_COM: Interlocked.Increment(ref CountDSEEq); break;
                case MarketSegmentIds._NMCE_FUT_COM:
                case MarketSegmentIds._NMCE_SPOT_COM: Interlocked.Increment(ref CountNMCEFUT); break;
                case MarketSegmentIds._UCX_FO:
                case MarketSegmentIds._UCX_SPOT: Interlocked.Increment(ref CountUCX); break;
                case MarketSegmentIds._BFX_FO:
                case MarketSegmentIds._BFX_SPOT: Interlocked.Increment(ref CountBFX); break;
                case MarketSegmentIds._DGCX_FO:
                case MarketSegmentIds._DGCX_SPOT: Interlocked.Increment(ref CountDGCX); break;
                case MarketSegmentIds._SMX_FO:
                case MarketSegmentIds._SMX_SPOT: Interlocked.Increment(ref CountSMX); break;
                case MarketSegmentIds._GBOT_FUT: Interlocked.Increment(ref CountGBOT); break;
                case MarketSegmentIds._DFM_EQ: Interlocked.Increment(ref CountDFM_EQ); break;
                case MarketSegmentIds._ADX_EQ: Interlocked.Increment(ref CountADX_EQ); break;
                case MarketSegmentIds._ACE_FUT_COM: Interlocked.Increment(ref CountACE_FUT); break;
                case MarketSegmentIds._ACE_SPOT_COM: Interlocked.Increment(ref CountACE_SPOT); break;
                case MarketSegmentIds._OFS: Interlocked.Increment(ref CountMISC_MARKET); break;
                case MarketSegmentIds._NSE_FIM: Interlocked.Increment(ref CountNSE_EQ_DEBT); break;
                case MarketSegmentIds._MCXSX_FIM: Interlocked.Increment(ref CountMCXSX_EQ_FIM); break;
            }

            // This switch runs apart from the one above, so each packet adds to at most one
            // exchange counter and at most one kind counter.
            switch (packet.TransCode)
            {
                case MISPacket.MBOMBP: Interlocked.Increment(ref MBOBMP); break;
                case MISPacket.DPR: Interlocked.Increment(ref DPR); break;
                case MISPacket.BhavCopy: Interlocked.Increment(ref BhavCopy); break;
                case MISPacket.News: Interlocked.Increment(ref News); break;
                case MISPacket.Indices: Interlocked.Increment(ref Others); break;
                // Touchline and Version packets increment no kind counter. Any code outside 1 to
                // 7, such as 101, counts as UnKnown.
                case MISPacket.Touchline:
                case MISPacket.Version: break;
                default: Interlocked.Increment(ref UnKnown); break;
            }
        }

        /// <summary>
        /// Every counter as "Name : value", one a line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // GetFields with no flags returns the public fields, here every counter, for example a
            // line "News : 12". The runtime does not promise declaration order, and the values are
            // read without Interlocked.
            foreach (FieldInfo field in GetType().GetFields())
                sb.AppendLine(field.Name + " : " + field.GetValue(this));
            return sb.ToString();
        }
    }
}
