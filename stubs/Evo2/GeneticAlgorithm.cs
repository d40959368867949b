// Stand-in for the outside genetic-search library: the search loop. A program derives from
// GeneticAlgorithm, fills Genomes in CreateGenomes and scores one genome in Evaluate (its error,
// lower is better); Run then breeds generations by tournament selection, gene-wise crossover of
// the two parents' chromosomes and mutation of gene values within their ranges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Modulus.Evo2
{
    public abstract class GeneticAlgorithm
    {
        const int TournamentSize = 3;
        const int MateTries = 10;
        readonly Random _random = new Random();

        /// <summary>Kept as given; the stand-in has no licence check of its own.</summary>
        public string LicenseKey { get; set; }

        /// <summary>The number of genomes kept in each generation after the first.</summary>
        public int PopulationSize { get; set; } = 50;

        /// <summary>
        /// Two genomes that share an ancestor within this many generations (or are parent and
        /// child) are not mated while an unrelated mate can be found. 0 only keeps a genome from
        /// mating with itself.
        /// </summary>
        public int InbreedingDistance { get; set; }

        /// <summary>Run stops after this many generations; 0 runs until Stop is set.</summary>
        public int MaxGenerations { get; set; }

        /// <summary>Set to end Run; Run checks it before each evaluation and does not clear it.</summary>
        public bool Stop { get; set; }

        public Population Genomes { get; } = new Population();

        /// <summary>The number of the last completed generation (0 for the starting genomes).</summary>
        public int Generation { get; private set; }

        public Genome BestGenome { get { return Genomes.Best; } }

        /// <summary>Raised after each generation is evaluated and Genomes sorted (best first).</summary>
        public event EventHandler GenerationCompleted;

        /// <summary>Fills Genomes with the starting genomes (it may leave it empty to cancel).</summary>
        public abstract void CreateGenomes();

        /// <summary>Scores one genome: returns its error, lower is better. Run stores it in genome.Error.</summary>
        public abstract double Evaluate(Genome genome);

        protected virtual void OnGenerationCompleted(EventArgs e)
        {
            if (GenerationCompleted != null) GenerationCompleted(this, e);
        }

        /// <summary>
        /// Evaluates the starting genomes, then breeds and evaluates one generation after another
        /// until Stop is set or MaxGenerations is reached. It runs on the calling thread and lets
        /// the window messages through after each evaluation, so a Stop button can be pressed.
        /// </summary>
        public void Run()
        {
            if (Stop || Genomes.Count == 0) return;

            // Each individual once, even if the same genome was added more than once.
            var start = new List<Genome>();
            foreach (Genome g in Genomes)
                if (!start.Contains(g)) start.Add(g);
            for (int i = 0; i < start.Count; i++)
            {
                if (start[i].Name == "") start[i].Name = "G0-" + i;
                start[i].GenealogyInfo.Generation = 0;
            }
            Generation = 0;
            if (!EvaluateAll(start)) return;
            Replace(start);
            OnGenerationCompleted(EventArgs.Empty);

            while (!Stop && (MaxGenerations <= 0 || Generation < MaxGenerations))
            {
                int size = Math.Max(2, PopulationSize);
                List<Genome> parents = Genomes.ToList();
                var next = parents.Take(Math.Max(1, size / 10)).ToList();   // the best survive unchanged
                int born = Generation + 1;
                var children = new List<Genome>();
                while (next.Count + children.Count < size)
                    children.Add(Breed(parents, born, next.Count + children.Count));
                if (!EvaluateAll(children)) return;
                next.AddRange(children);
                Generation = born;
                Replace(next);
                OnGenerationCompleted(EventArgs.Empty);
            }
        }

        bool EvaluateAll(List<Genome> genomes)
        {
            foreach (Genome g in genomes)
            {
                if (Stop) return false;
                g.Error = Evaluate(g);
                Application.DoEvents();
            }
            return !Stop;
        }

        static double Rank(Genome g)
        {
            return double.IsNaN(g.Error) ? double.PositiveInfinity : g.Error;
        }

        void Replace(List<Genome> genomes)
        {
            List<Genome> sorted = genomes.OrderBy(Rank).ToList();
            Genomes.Clear();
            Genomes.AddRange(sorted);
            ForgetDistantAncestors();
        }

        /// <summary>
        /// Drops the parent links that lie more than InbreedingDistance generations above every
        /// genome in the population, so old generations are not kept alive. Later genomes descend
        /// from this population, so they can never need those links either.
        /// </summary>
        void ForgetDistantAncestors()
        {
            var depth = new Dictionary<Genome, int>();
            var layer = new List<Genome>();
            foreach (Genome g in Genomes)
                if (!depth.ContainsKey(g)) { depth[g] = 0; layer.Add(g); }
            for (int d = 0; layer.Count > 0; d++)
            {
                var parents = new List<Genome>();
                foreach (Genome g in layer)
                {
                    if (d >= InbreedingDistance)
                    {
                        g.GenealogyInfo.Father = null;
                        g.GenealogyInfo.Mother = null;
                        continue;
                    }
                    foreach (Genome p in new[] { g.GenealogyInfo.Father, g.GenealogyInfo.Mother })
                        if (p != null && !depth.ContainsKey(p)) { depth[p] = d + 1; parents.Add(p); }
                }
                layer = parents;
            }
        }

        Genome Tournament(List<Genome> candidates)
        {
            Genome best = null;
            for (int i = 0; i < TournamentSize; i++)
            {
                Genome g = candidates[_random.Next(candidates.Count)];
                if (best == null || Rank(g) < Rank(best)) best = g;
            }
            return best;
        }

        Genome Breed(List<Genome> parents, int born, int index)
        {
            List<Genome> males = parents.Where(g => g.Sex == Gender.Male).ToList();
            List<Genome> females = parents.Where(g => g.Sex == Gender.Female).ToList();
            if (males.Count == 0 || females.Count == 0) males = females = parents;

            Genome father = Tournament(males);
            Genome mother = Tournament(females);
            for (int i = 1; i < MateTries && Related(father, mother); i++)
                mother = Tournament(females);

            var child = new Genome
            {
                Name = "G" + born + "-" + index,
                Sex = _random.Next(2) == 0 ? Gender.Male : Gender.Female,
                MutationRate = (father.MutationRate + mother.MutationRate) / 2,
                Error = double.NaN
            };
            child.GenealogyInfo.PaternalName = father.Name;
            child.GenealogyInfo.MaternalName = mother.Name;
            child.GenealogyInfo.Father = father;
            child.GenealogyInfo.Mother = mother;
            child.GenealogyInfo.Generation = born;

            // Chromosomes are crossed by position, so each keeps the name, Sex and place it has in
            // the parents; each gene comes from either parent and may then mutate.
            for (int c = 0; c < father.Chromosomes.Count; c++)
            {
                Chromosome fc = father.Chromosomes[c];
                Chromosome mc = c < mother.Chromosomes.Count ? mother.Chromosomes[c] : fc;
                var cc = new Chromosome(fc.Name) { Sex = fc.Sex };
                for (int k = 0; k < fc.Genes.Count; k++)
                {
                    Gene fg = fc.Genes[k];
                    Gene mg = k < mc.Genes.Count && mc.Genes[k].Tag == fg.Tag ? mc.Genes[k] : mc.Genes.Find(x => x.Tag == fg.Tag);
                    Gene gene = (mg != null && _random.Next(2) == 0 ? mg : fg).Clone();
                    if (_random.NextDouble() < child.MutationRate) Mutate(gene);
                    cc.Add(gene);
                }
                child.Add(cc);
            }
            return child;
        }

        void Mutate(Gene gene)
        {
            double range = gene.Max - gene.Min;
            if (range <= 0) return;
            double value;
            if (_random.Next(2) == 0)
                value = gene.Min + _random.NextDouble() * range;       // anywhere in the range
            else
            {
                // A normal step around the current value, at least one StepSize away.
                double u1 = 1.0 - _random.NextDouble(), u2 = _random.NextDouble();
                double normal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2);
                double delta = normal * range / 6;
                if (gene.StepSize > 0 && Math.Abs(delta) < gene.StepSize)
                    delta = delta < 0 ? -gene.StepSize : gene.StepSize;
                value = gene.Value + delta;
            }
            gene.Value = gene.Fit(value);
        }

        bool Related(Genome a, Genome b)
        {
            if (a == b) return true;
            if (InbreedingDistance <= 0) return false;
            HashSet<Genome> family = Ancestors(a);
            foreach (Genome g in Ancestors(b))
                if (family.Contains(g)) return true;
            return false;
        }

        /// <summary>The genome and its ancestors up to InbreedingDistance generations back.</summary>
        HashSet<Genome> Ancestors(Genome genome)
        {
            var found = new HashSet<Genome> { genome };
            var layer = new List<Genome> { genome };
            for (int depth = 0; depth < InbreedingDistance && layer.Count > 0; depth++)
            {
                var parents = new List<Genome>();
                foreach (Genome g in layer)
                {
                    foreach (Genome p in new[] { g.GenealogyInfo.Father, g.GenealogyInfo.Mother })
                        if (p != null && found.Add(p)) parents.Add(p);
                }
                layer = parents;
            }
            return found;
        }
    }
}
