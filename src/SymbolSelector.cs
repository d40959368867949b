using System.Collections.Generic;
using GALNOTIA.DataFeed;

namespace GALNOTIA
{
    /// <summary>
    /// The exchanges the backend announces, over the shared contract dictionary
    /// (DDFDataManager.CallBackObj_ExchangeUpdate).
    /// </summary>
    public class SymbolSelector
    {
        private static SymbolSelector _instance;
        private readonly Dictionary<string, Dictionary<string, Contract>> _contracts;

        /// <summary>The announced exchanges, in the order they came.</summary>
        public readonly List<string> Exchanges = new List<string>();

        private SymbolSelector(Dictionary<string, Dictionary<string, Contract>> contracts)
        {
            _contracts = contracts;
        }

        public static SymbolSelector Instance(Dictionary<string, Dictionary<string, Contract>> contracts)
        {
            if (_instance == null || _instance._contracts != contracts)
                _instance = new SymbolSelector(contracts);
            return _instance;
        }

        /// <summary>Records an announced exchange once.</summary>
        public void PopulateExchanges(string exchange)
        {
            exchange = (exchange ?? "").Trim();
            if (exchange != "" && !Exchanges.Contains(exchange))
                Exchanges.Add(exchange);
        }
    }

    /// <summary>
    /// The trading accounts the backend sends with an accounts update
    /// (DDFDataManager.CallBackObj_AccountsUpdate, which has nothing to do with them).
    /// </summary>
    public class Accounts
    {
        public readonly List<string> AccountIds = new List<string>();
    }
}
