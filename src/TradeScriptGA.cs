using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Modulus.Evo2;

namespace GALNOTIA
{
    /// <summary>
    /// The genetic search that ctlGeneticProgramming runs. The starting genomes come from the
    /// "Genetic Programming Settings" dialog. Each statement of a genome is a pair of chromosomes:
    /// the male one gives the buy script and the female one the sell script, once the gene values
    /// are put into the statement's tags. The dialog gives both chromosomes of a pair the same
    /// values, so a starting genome buys and sells on the same bars and makes no trades; its
    /// children draw each chromosome's genes from different parents, and their scripts part.
    /// A genome is scored by back testing its two scripts on the control's bars, and after each
    /// generation the best system and the error curve are shown.
    /// </summary>
    public class TradeScriptGA : GeneticAlgorithm
    {
        // The values a tag gene selects, in the order the settings dialog lists them (gene value 1
        // is the first entry).
        private static readonly string[] PriceFields = { "OPEN", "HIGH", "LOW", "CLOSE" };
        private static readonly string[] EqualityOperators = { "<", ">", "=", "<>", ">=", "<=" };
        private static readonly string[] ArithmeticOperators = { "+", "-", "*", "/", "%" };
        private static readonly string[] MovingAverages = { "SMA", "EMA", "VMA", "WMA", "TMA", "TSMA" };
        private static readonly string[] LogicalOperators = { "AND", "OR", "NOT" };

        private readonly ctlGeneticProgramming _owner;

        public TradeScriptGA(ctlGeneticProgramming owner)
        {
            _owner = owner;
            _owner.errorGraph1.Title = "Error per generation: best (blue), average (red)";
        }

        public override void CreateGenomes()
        {
            Genomes.Clear();
            List<Genome> genomes = frmCreateGA.ShowAndReturnGenome();
            if (genomes != null) Genomes.AddRange(genomes);
        }

        public override double Evaluate(Genome genome)
        {
            if (_owner.Stop) Stop = true;
            int trades;
            double riskToReward, profitPercent;
            _owner.RunBacktest(out trades, out riskToReward, out profitPercent, BuyScript(genome), SellScript(genome));
            return GetError(trades, profitPercent);
        }

        /// <summary>
        /// The error of a back-test result, from 0 (best) to 1: a system without trades scores 1,
        /// a system that breaks even 0.5, and the error falls as the percent profit grows.
        /// </summary>
        private static double GetError(int trades, double profitPercent)
        {
            if (trades <= 0 || double.IsNaN(profitPercent)) return 1.0;
            return 1.0 / (1.0 + Math.Exp(profitPercent / 25.0));
        }

        /// <summary>
        /// Runs the search until it is stopped; the control is then left showing the best system
        /// and its report.
        /// </summary>
        public new void Run()
        {
            base.Run();
            ShowBestSystem();
        }

        private void ShowBestSystem()
        {
            Genome best = BestGenome;
            // Before a generation is scored, or while no system has traded, there is nothing to show.
            if (best == null || !(best.Error < 1.0) || _owner.IsDisposed) return;
            string buy = BuyScript(best), sell = SellScript(best);
            _owner.UpdateBestSystem(buy, sell);
            // Running the best system again leaves its report on the control.
            int trades;
            double riskToReward, profitPercent;
            _owner.RunBacktest(out trades, out riskToReward, out profitPercent, buy, sell);
        }

        protected override void OnGenerationCompleted(EventArgs e)
        {
            Genome best = BestGenome;
            if (best != null && !_owner.IsDisposed)
            {
                ShowBestSystem();
                List<List<double>> values = _owner.errorGraph1.Values;
                while (values.Count < 2) values.Add(new List<double>());
                values[0].Add(best.Error);
                values[1].Add(Genomes.Where(g => !double.IsNaN(g.Error)).Select(g => g.Error).DefaultIfEmpty(1.0).Average());
                _owner.errorGraph1.Invalidate();
            }
            base.OnGenerationCompleted(e);
        }

        public static string BuyScript(Genome genome)
        {
            return GetScript(genome, Gender.Male);
        }

        public static string SellScript(Genome genome)
        {
            return GetScript(genome, Gender.Female);
        }

        /// <summary>
        /// Joins the statements of the chromosomes of one sex, in order, with each tag replaced by
        /// its gene's value. The statement is the chromosome name after its two-letter prefix.
        /// </summary>
        private static string GetScript(Genome genome, Gender sex)
        {
            var statements = new List<string>();
            foreach (Chromosome chromosome in genome.Chromosomes)
            {
                if (chromosome.Sex != sex) continue;
                string statement = chromosome.Name.Length > 2 ? chromosome.Name.Substring(2) : "";
                // Longer tags first, so "$N1" does not replace the start of "$N12".
                foreach (Gene gene in chromosome.Genes.Where(g => g != null).OrderByDescending(g => g.Tag.Length))
                    statement = statement.Replace(gene.Tag, TagValue(gene));
                statements.Add(statement);
            }
            return string.Join(" ", statements);
        }

        private static string TagValue(Gene gene)
        {
            if (gene.Tag.StartsWith("$OHLC")) return Pick(PriceFields, gene.Value);
            if (gene.Tag.StartsWith("$EOP")) return Pick(EqualityOperators, gene.Value);
            if (gene.Tag.StartsWith("$AOP")) return Pick(ArithmeticOperators, gene.Value);
            if (gene.Tag.StartsWith("$MA")) return Pick(MovingAverages, gene.Value);
            if (gene.Tag.StartsWith("$COMP")) return Pick(LogicalOperators, gene.Value);
            return gene.Value.ToString(CultureInfo.InvariantCulture);
        }

        private static string Pick(string[] choices, double value)
        {
            int index = (int)Math.Round(value) - 1;
            return choices[Math.Max(0, Math.Min(choices.Length - 1, index))];
        }
    }
}
