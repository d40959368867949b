// Stand-in for the outside genetic-search library: the gene, chromosome, genome and population
// types that frmCreateGA builds and the search engine (GeneticAlgorithm.cs) breeds.
using System.Collections.Generic;

namespace Modulus.Evo2
{
    public enum Gender { Male, Female }

    /// <summary>A tagged numeric value that lives in [Min, Max], on multiples of StepSize.</summary>
    public class Gene
    {
        public Gene(string tag, double max, double min, double stepSize, double value)
        {
            Tag = tag;
            Max = max;
            Min = min;
            StepSize = stepSize;
            Value = value;
        }

        public string Tag { get; set; }
        public double Max { get; set; }
        public double Min { get; set; }
        public double StepSize { get; set; }
        public double Value { get; set; }

        /// <summary>The value rounded to a multiple of StepSize (when it is above 0) and clamped to the range.</summary>
        public double Fit(double value)
        {
            if (StepSize > 0) value = System.Math.Round(value / StepSize) * StepSize;
            return System.Math.Min(Max, System.Math.Max(Min, value));
        }

        public Gene Clone()
        {
            return new Gene(Tag, Max, Min, StepSize, Value);
        }
    }

    public class Chromosome
    {
        public Chromosome(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public Gender Sex { get; set; }
        public List<Gene> Genes { get; } = new List<Gene>();

        public void Add(Gene gene)
        {
            Genes.Add(gene);
        }
    }

    public class GenealogyInfo
    {
        public string PaternalName { get; set; } = "";
        public string MaternalName { get; set; } = "";
        /// <summary>The generation the genome was born in; 0 for the starting genomes.</summary>
        public int Generation { get; set; }
        public Genome Father { get; set; }
        public Genome Mother { get; set; }
    }

    /// <summary>
    /// One individual: its chromosomes (for a diploid genome, pairs in the same order in every
    /// genome) and its Error, where lower is better.
    /// </summary>
    public class Genome
    {
        public string Name { get; set; } = "";
        public double MutationRate { get; set; } = 0.05;
        public Gender Sex { get; set; }
        public double Error { get; set; } = 1.0;
        public GenealogyInfo GenealogyInfo { get; } = new GenealogyInfo();
        public List<Chromosome> Chromosomes { get; } = new List<Chromosome>();

        public void Add(Chromosome chromosome)
        {
            Chromosomes.Add(chromosome);
        }

        /// <summary>Every gene of every chromosome, in order.</summary>
        public IEnumerable<Gene> Genes
        {
            get
            {
                foreach (Chromosome c in Chromosomes)
                    foreach (Gene g in c.Genes)
                        yield return g;
            }
        }
    }

    /// <summary>The genomes of a search. After each generation they are sorted best (lowest Error) first.</summary>
    public class Population : List<Genome>
    {
        /// <summary>The genome with the lowest Error, null when empty.</summary>
        public Genome Best
        {
            get
            {
                Genome best = null;
                foreach (Genome g in this)
                    if (best == null || g.Error < best.Error) best = g;
                return best;
            }
        }
    }
}
