// Stands in for the type library of the ActiveX stock chart control that ctlChart hosts (the enums its
// callers pass), which cannot be had here. Only the members the program names are listed, plus the object
// kinds the stand-in control itself creates; Indicator lists the indicator kinds that the program's
// indicator map may name (the maths of each is not rebuilt: an indicator is a named series in its panel).
namespace PiCHARTLib
{
    public enum SeriesType
    {
        stCandleStick,
        stBarSeries,
        stVolumeSeries,
        stCustomSeries
    }

    public enum PriceStyle
    {
        psPrice,
        psPointAndFigure,
        psRenko,
        psKagi,
        psThreeLineBreak,
        psEquiVolume,
        psEquiVolumeShadow,
        psCandleVolume,
        psHeikinAshi
    }

    public enum ObjectType
    {
        /// <summary>A line drawn by DrawTrendLine or placed by AddUserTrendLine.</summary>
        otHTrendLine = 604,
        /// <summary>A buy, sell or exit marker placed by AddUserSymbolObject.</summary>
        oblChartSym,
        oblNetEarning,
        /// <summary>A line study placed by DrawLineStudy.</summary>
        oblLineStudy,
        /// <summary>A text placed by AddUserDefinedText.</summary>
        oblText
    }

    public enum StudyType
    {
        ellipse,
        speedLine,
        gannFan,
        fibonacciArcs,
        FibonacciFan,
        FibonacciRetracements,
        FibonacciCircles,
        timeCycles,
        tironieLevels,
        quadVector,
        rafRegression,
        errorChannel,
        rectangle,
        /// <summary>A freehand drawing (kept, like the other studies, by its two anchor points).</summary>
        freehand
    }

    public enum SymbolType
    {
        buyObj,
        sellObj,
        exitObj
    }

    public enum Indicator
    {
        SimpleMovingAverage,
        ExponentialMovingAverage,
        WeightedMovingAverage,
        TriangularMovingAverage,
        VariableMovingAverage,
        TimeSeriesMovingAverage,
        VolumeAdjustedMovingAverage,
        WellesWilderSmoothing,
        BollingerBands,
        MovingAverageEnvelope,
        HighLowBands,
        KeltnerChannel,
        StarcBands,
        DonchianChannel,
        Supertrend,
        IchimokuClouds,
        ParabolicSar,
        LinearRegressionForecast,
        LinearRegressionIntercept,
        LinearRegressionSlope,
        LinearRegressionRSquared,
        WeightedClose,
        TypicalPrice,
        WeightedPrice,
        MedianPrice,
        RelativeStrengthIndex,
        CommodityChannelIndex,
        StochasticOscillator,
        StochasticMomentumIndex,
        WilliamsPercentR,
        MoneyFlowIndex,
        IntradayMomentumIndex,
        ChandeMomentumOscillator,
        SchaffTrendCycle,
        UltimateOscillator,
        Macd,
        MacdHistogram,
        MomentumOscillator,
        PriceRateOfChange,
        VolumeRateOfChange,
        PriceOscillator,
        VolumeOscillator,
        DetrendedPriceOscillator,
        Trix,
        AverageTrueRange,
        TrueRange,
        DirectionalMovementSystem,
        AverageDirectionalIndex,
        Aroon,
        AroonOscillator,
        OnBalanceVolume,
        AccumulationDistribution,
        ChaikinMoneyFlow,
        ChaikinVolatility,
        MassIndex,
        EaseOfMovement,
        NegativeVolumeIndex,
        PositiveVolumeIndex,
        PriceVolumeTrend,
        TradeVolumeIndex,
        StandardDeviation,
        HistoricalVolatility,
        RandomWalkIndex,
        SwingIndex,
        AccumulativeSwingIndex,
        VerticalHorizontalFilter,
        ElderRay,
        Volume
    }
}
