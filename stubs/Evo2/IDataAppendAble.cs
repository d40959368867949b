// Stand-in for the outside genetic-search library's data interface: something that takes bars
// one by one (the trading-script Backtest does; ctlGeneticProgramming.AppendData fills it).
using System;

namespace Modulus.Evo2.Interfaces
{
    public interface IDataAppendAble
    {
        void ClearRecords();
        void AppendRecord(DateTime date, double open, double high, double low, double close, long volume);
    }
}
