/*
 * Holds one row of the positions window as a data-only class with no behaviour. Each value is
 * stored exactly as the code that fills it sets it, and nothing here computes net quantity, MTM or
 * averages.
 */
namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// A net or day position of one instrument and product, as the positions window shows it.
    /// </summary>
    public class Position
    {
        public string ClientId { get; set; }
        public string Exchange { get; set; }
        public string Token { get; set; }
        public string TrdSymbol { get; set; }
        public string Product { get; set; }
        public int NetQty { get; set; }
        public int BuyQty { get; set; }
        public int SellQty { get; set; }
        public int TotBuyQty { get; set; }
        public int TotSellQty { get; set; }
        public int CfBuyQty { get; set; }
        public int CfSellQty { get; set; }
        public double ClosePrice { get; set; }
        public double Ltp { get; set; }
        public double Mtm { get; set; }
        public double Bep { get; set; }
        public double AvgBuyPrice { get; set; }
        public double AvgSellPrice { get; set; }
        public double AvgBuyPriceMtm { get; set; }
        public double AvgSellPriceMtm { get; set; }
        public double BuyAmtMtm { get; set; }
        public double SellAmtMtm { get; set; }
        public double NetAmt { get; set; }
        public double NetAmtMtm { get; set; }
        /// <summary>
        /// Multiplier is a double while Contract.LMultiplier is an int, so copying a contract's
        /// multiplier here widens it without loss.
        /// </summary>
        public double Multiplier { get; set; }
    }
}
