using System;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// A window that takes live prices and bars of the symbols it watches.
    /// </summary>
    public interface IDataSubscriber
    {
        IntPtr GetHandle();
        void BarUpdate(string Symbol, DataManager.Periodicity BarType, int BarSize, DataManager.BarData Bar, bool IsNewBar);
        void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume);
        void NewTimeStamp(DateTime TimeStamp);
    }
}
