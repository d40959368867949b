/*
 * A modal dialog that collects statements, which are text with $-placeholders, and numeric
 * variables ($N tags with max, min and step), and turns them into a population of genomes.
 * Statements live in lstStatements and variables live in both _genes and lstNumericVars, so the
 * add and remove handlers keep those two in step. Each change rebuilds the preview, which
 * substitutes each gene's Min and sample words for the placeholder tags. OK validates that preview
 * text before CreateGenome fills the static _genomes. ShowAndReturnGenome reads _genomes after the
 * dialog closes and returns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    /// <summary>
    /// Builds a genome population from user-defined statements and numeric variables.
    /// </summary>
    public class frmCreateGA : NForm
    {
        /// <summary>
        /// Number of passes in CreateGenome; each pass adds two genomes, so one run yields 100.
        /// </summary>
        private const int GenomeCount = 50;
        /// <summary>
        /// The user's numeric variables, at most one per tag because cmdAddVar_Click removes an
        /// existing tag first; each gene's value starts at its Min.
        /// </summary>
        private List<Modulus.Evo2.Gene> _genes = new List<Modulus.Evo2.Gene>();
        /// <summary>
        /// Static so ShowAndReturnGenome can read what the instance built after ShowDialog returns;
        /// it is one list shared by every instance.
        /// </summary>
        private static List<Modulus.Evo2.Genome> _genomes = new List<Modulus.Evo2.Genome>();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Button cmdOK;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label15;
        private Label label16;
        private TextBox txtPreview;
        private Label label17;
        private Label label18;
        private Label label19;
        private Label label20;
        private Label label21;
        private TextBox txtStatement;
        private Label label1;
        private TextBox txtVarName;
        private Label label2;
        private Label label3;
        private TextBox txtMax;
        private Label label4;
        private TextBox txtMin;
        private Label label5;
        private TextBox txtStep;
        private Label label6;
        private ListBox lstStatements;
        private Button cmdAddStatement;
        private Button cmdRemoveStatement;
        private Label label7;
        private Button cmdAddVar;
        private ListBox lstNumericVars;
        private Button cmdRemoveVar;
        private Label label8;
        /// <summary>
        /// The hint texts must equal the designer's initial Text of each box, or the Enter handlers
        /// will not clear them on first focus.
        /// </summary>
        private const string _statementHint = "e.g. SMA($OHLC, $N1) > $OHLC2";
        private const string _varHint = "$N1";
        private const string _maxHint = "15";
        private const string _minHint = "5";
        private const string _stepHint = "1";
        public frmCreateGA()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The icon is only replaced when a file exists at Global.IconPath; otherwise the form
            // keeps its default icon.
            if (new FileInfo(Global.IconPath).Exists)
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
        }

        #region Show and return function
        public static List<Modulus.Evo2.Genome> ShowAndReturnGenome()
        {
            // A new list rather than Clear, so a list handed out by an earlier call is not emptied
            // when CreateGenome clears this one.
            _genomes = new List<Modulus.Evo2.Genome>();
            // The dialog is disposed here: one left to the finalizer detaches from its owner on the
            // finalizer thread, which brings the program down under Mono.
            using (frmCreateGA f = new frmCreateGA())
            {
                // Any result other than OK, such as closing the window, yields null rather than an
                // empty list.
                return f.ShowDialog() == DialogResult.OK ? _genomes : null;
            }
        }
        #endregion

        #region Hints
        /// <summary>
        /// Every box takes its font family and size from txtStatement, so a box whose designer font
        /// differs, such as txtVarName, ends up with txtStatement's size.
        /// </summary>
        private void ClearHint(TextBox box)
        {
            box.Text = "";
            box.Font = new Font(txtStatement.Font, FontStyle.Regular);
            box.ForeColor = Color.Black;
        }
        private void UpdateHint(TextBox box, string hint)
        {
            box.Text = hint;
            box.Font = new Font(txtStatement.Font, FontStyle.Italic);
            box.ForeColor = Color.Gray;
        }
        /// <summary>
        /// Each Enter handler clears a box only while it shows its hint, so a real entry equal to
        /// the hint, such as a Max of 15, is also cleared on entering.
        /// </summary>
        private void txtStatement_Enter(object sender, EventArgs e)
        {
            if (txtStatement.Text == _statementHint)
                ClearHint(txtStatement);
        }

        /// <summary>
        /// The Leave handlers put the hint back when the box holds nothing or only whitespace.
        /// </summary>
        private void txtStatement_Leave(object sender, EventArgs e)
        {
            if (txtStatement.Text.Trim() == "")
                UpdateHint(txtStatement, _statementHint);
        }

        private void txtNumericVar_Enter(object sender, EventArgs e)
        {
            if (txtVarName.Text.Trim() == _varHint)
                ClearHint(txtVarName);
        }

        private void txtNumericVar_Leave(object sender, EventArgs e)
        {
            if (txtVarName.Text.Trim() == "")
                UpdateHint(txtVarName, _varHint);
        }

        private void txtMax_Enter(object sender, EventArgs e)
        {
            if (txtMax.Text.Trim() == _maxHint)
                ClearHint(txtMax);
        }

        private void txtMax_Leave(object sender, EventArgs e)
        {
            if (txtMax.Text.Trim() == "")
                UpdateHint(txtMax, _maxHint);
        }

        private void txtMin_Enter(object sender, EventArgs e)
        {
            if (txtMin.Text.Trim() == _minHint)
                ClearHint(txtMin);
        }

        private void txtMin_Leave(object sender, EventArgs e)
        {
            if (txtMin.Text.Trim() == "")
                UpdateHint(txtMin, _minHint);
        }

        private void txtStep_Enter(object sender, EventArgs e)
        {
            if (txtStep.Text.Trim() == _stepHint)
                ClearHint(txtStep);
        }

        private void txtStep_Leave(object sender, EventArgs e)
        {
            if (txtStep.Text.Trim() == "")
                UpdateHint(txtStep, _stepHint);
        }
        #endregion

        #region OK button
        /// <summary>
        /// The check runs on the preview text, not on the raw statements; on failure the dialog
        /// stays open and no genomes are built.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            //catch script exceptions
            if (!TestScript(txtPreview.Text))
                return;
            // Genomes are built before DialogResult is set, because setting it ends the modal loop
            // and ShowAndReturnGenome then returns _genomes.
            CreateGenome();
            //close
            DialogResult = DialogResult.OK;
        }

        #endregion

        //Button Events:
        #region Statement buttons
        private void cmdAddStatement_Click(object sender, EventArgs e)
        {
            if (txtStatement.Text == _statementHint || txtStatement.Text == "")
                return;
            // Statements are stored upper-cased and trimmed, so a tag typed as "$n1" still matches
            // the upper-case tags that variables are stored under.
            lstStatements.Items.Add(txtStatement.Text.ToUpper().Trim());
            txtStatement.Text = "";
            UpdatePreview();
        }

        private void cmdRemoveVar_Click(object sender, EventArgs e)
        {
            if (lstNumericVars.SelectedItem == null)
                return;
            // Items have the form "TAG,max,min,step", so the text before the first comma is the
            // tag.
            string item = lstNumericVars.SelectedItem.ToString();
            int commaPos = item.IndexOf(",");
            if (commaPos == -1)
                return;
            item = item.Substring(0, commaPos);
            RemoveNumericVar(item);
            UpdatePreview();
        }

        private void cmdAddVar_Click(object sender, EventArgs e)
        {
            double max = double.NaN;
            double min = double.NaN;
            double step = double.NaN;
            // This stays 0 when the text after "$N" does not parse, and 0 is refused below.
            double tagNumber = 0;
            // A box that does not hold a number stays NaN and is refused below.
            if (!double.TryParse(txtMax.Text, out max)) max = double.NaN;
            if (!double.TryParse(txtMin.Text, out min)) min = double.NaN;
            if (!double.TryParse(txtStep.Text, out step)) step = double.NaN;
            string tag = txtVarName.Text.ToUpper().Trim();
            // "$N1" gives "1", so tagNumber is 1; "$N" gives "", so tagNumber stays 0 and is
            // rejected; "$N0" is rejected the same way.
            if (tag.Length >= 2)
                double.TryParse(tag.Substring(2), out tagNumber);
            // The placeholder names that ExtractGenes and UpdatePreview treat specially cannot be
            // used as variable names.
            if (tag == "" | tag == "$OHLC" | tag == "$EOP" | tag == "$AOP" | tag == "$MA" | tag == "$COMP")
            {
                MessageBox.Show("Invalid variable name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (tag.Length < 2 || tag.Substring(0, 2) != "$N" || tagNumber == 0)
            {
                MessageBox.Show("Variable name must begin with $N and must be followed by numeric values, e.g. $N1 or $N2.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // For example, max 15, min 5, step 1 passes, while max 3 with step 5 is refused; max
            // equal to min is accepted.
            if (double.IsNaN(max) || double.IsNaN(min) || double.IsNaN(step) || max < min || step > max || step <= 0)
            {
                MessageBox.Show("Invalid values.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Any earlier definition of the same tag is dropped first, so re-adding a tag
            // overwrites it.
            RemoveNumericVar(tag);
            // Arguments are tag, max, min, step and value; the value starts at min, which is what
            // UpdatePreview substitutes.
            _genes.Add(new Modulus.Evo2.Gene(tag, max, min, step, min));
            // The comma-joined format is parsed back by cmdRemoveVar_Click and
            // lstNumericVars_SelectedIndexChanged.
            lstNumericVars.Items.Add(tag + "," + max + "," + min + "," + step);
            UpdatePreview();
        }

        private void RemoveNumericVar(string tag)
        {
            // Matching on tag + "," keeps "$N1" from removing "$N11,…", since every item begins
            // with its tag.
            _genes.RemoveAll((x) => x.Tag == tag);
            //delete from list
            for (int i = 0; i < lstNumericVars.Items.Count; i += 1)
            {
                if (lstNumericVars.Items[i].ToString().Contains(tag + ","))
                {
                    lstNumericVars.Items.RemoveAt(i);
                    // RemoveAt shifts later items down, so the index steps back to re-check the
                    // same slot.
                    i -= 1;
                }
            }
            if (lstNumericVars.Items.Count == 0)
                cmdRemoveVar.Enabled = false;
        }

        private void RemoveStatement(string statement)
        {
            for (int i = 0; i < lstStatements.Items.Count; i += 1)
            {
                // Contains, not equality, so every statement whose text includes the given one is
                // removed, including longer ones.
                if (lstStatements.Items[i].ToString().Contains(statement))
                {
                    lstStatements.Items.RemoveAt(i);
                    i -= 1;
                }
            }
            if (lstStatements.Items.Count == 0)
                cmdRemoveStatement.Enabled = false;
        }
        private void cmdRemoveStatement_Click(object sender, EventArgs e)
        {
            if (lstStatements.SelectedItem == null)
                return;
            RemoveStatement(lstStatements.SelectedItem.ToString());
            UpdatePreview();
        }
        #endregion

        private void lstStatements_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The button is enabled on any selection change; RemoveStatement disables it again
            // once the list is empty.
            cmdRemoveStatement.Enabled = true;
        }

        private void lstNumericVars_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmdRemoveVar.Enabled = true;
            if (lstNumericVars.SelectedItem == null)
                return;
            //show details in fields
            string item = lstNumericVars.SelectedItem.ToString();
            int commaPos = item.IndexOf(",");
            if (commaPos == -1)
                return;
            item = item.Substring(0, commaPos);
            // The list item only carries text; the values shown come from the gene stored under
            // that tag.
            Modulus.Evo2.Gene gene = _genes.Find((x) => x.Tag == item);
            if (gene == null)
                return;
            // The hints are cleared first so the loaded values appear in regular black text rather
            // than grey italics.
            ClearHint(txtVarName);
            ClearHint(txtMax);
            ClearHint(txtMin);
            ClearHint(txtStep);
            txtVarName.Text = gene.Tag;
            txtMax.Text = gene.Max.ToString();
            txtMin.Text = gene.Min.ToString();
            txtStep.Text = gene.StepSize.ToString();
        }

        private void lstStatements_SelectedValueChanged(object sender, EventArgs e)
        {
            if (lstStatements.SelectedItem == null)
                return;
            ClearHint(txtStatement);
            // This only copies the text for editing; pressing Add afterwards appends a new
            // statement and leaves the selected one in place.
            txtStatement.Text = lstStatements.SelectedItem.ToString();
        }
        private void UpdatePreview()
        {
            // For "SMA($OHLC, $N1) > $OHLC2" with $N1 min 5, the gene pass gives "SMA($OHLC, 5) >
            // $OHLC2 ", and the tag passes below turn it into "SMA(CLOSE, 5) > CLOSE ".
            string s = "";
            for (int i = 0; i < lstStatements.Items.Count; i += 1)
            {
                string currentItem = lstStatements.Items[i].ToString();
                // Genes are replaced in _genes order, by plain string replacement on the tag text.
                foreach (Modulus.Evo2.Gene gene in _genes)
                    currentItem = currentItem.Replace(gene.Tag, gene.Min.ToString());
                s += currentItem + " ";
            }
            // Suffixed tags (29 down to 0) are replaced before bare ones. If the bare pass ran
            // first, "$MA1" would become "SMA1" and no longer match; going down keeps "$MA1" from
            // replacing the start of "$MA10".
            for (int i = 29; i > -1; i -= 1)
            {
                s = s.ToUpper()
                .Replace("$MA" + i.ToString(), "SMA")
                .Replace("$EOP" + i.ToString(), "=")
                .Replace("$AOP" + i.ToString(), "+")
                .Replace("$COMP" + i.ToString(), "AND")
                .Replace("$OHLC" + i.ToString(), "CLOSE");
            }
            s = s.ToUpper()
            .Replace("$MA", "SMA")
            .Replace("$EOP", "=")
            .Replace("$AOP", "+")
            .Replace("$COMP", "AND")
            .Replace("$OHLC", "CLOSE");
            // This text is also what cmdOK_Click hands to TestScript.
            txtPreview.Text = s;
        }

        #region Private helper methods

        private bool TestScript(string value)
        {
            // Any "$" left means a placeholder that the preview did not substitute, such as an
            // undefined $N2; that case is refused before the validator runs.
            if (value.IndexOf("$") > -1)
            {
                MessageBox.Show("The script contains an undefined variable.", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            Modulus.TradeScript.Validator runner = new Modulus.TradeScript.Validator();
            runner.License = "YOUR-TRADESCRIPT-LICENSE-KEY";
            try
            {
                // A non-empty return is treated as a validation failure; an empty or null return
                // counts as success.
                string error = runner.Validate(value);
                if (!String.IsNullOrEmpty(error))
                {
                    // Help is offered only when the validator supplies help text for this error.
                    if (runner.ScriptHelp != "")
                    {
                        if (MessageBox.Show("The script generated an error:\r\n" + error.Replace("Error: ", "") + "\r\nWould you like to view help regarding this error?", "Error:", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            MessageBox.Show(runner.ScriptHelp, "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                        MessageBox.Show("The script generated an error:\r\n" + error.Replace("Error: ", ""), "Error:", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            catch (Exception er)
            {
                // An exception thrown by the validator is reported and treated as a failed check.
                MessageBox.Show(er.Message, Global.AppName);
                return false;
            }
            return true;
        }

        private void CreateGenome()
        {
            _genomes.Clear();
            // Seeded from the clock ticks cast to int, so runs started at different moments give
            // different populations.
            Random rand = new Random((int)DateTime.Now.Ticks);
            for (int j = 0; j < GenomeCount; j += 1)
            {
                #region Do sensory chromosome
                // The even-indexed genome of each pair is male, with a YY (male) and YX (female)
                // chromosome per statement, each named by its prefix plus the statement text.
                Modulus.Evo2.Genome g = new Modulus.Evo2.Genome();
                g.MutationRate = 0.05;
                g.Sex = Modulus.Evo2.Gender.Male;
                g.Error = 1.0;
                g.GenealogyInfo.PaternalName = "YP" + j.ToString();
                g.GenealogyInfo.MaternalName = "YM" + j.ToString();

                foreach (string stmt in lstStatements.Items)
                {
                    Modulus.Evo2.Chromosome yy = new Modulus.Evo2.Chromosome("YY" + stmt);
                    Modulus.Evo2.Chromosome yx = new Modulus.Evo2.Chromosome("YX" + stmt);
                    yy.Sex = Modulus.Evo2.Gender.Male;
                    yx.Sex = Modulus.Evo2.Gender.Female;
                    // Called per statement and per genome; the genes returned serve only as
                    // templates for range and step, since new genes are built from their fields.
                    List<Modulus.Evo2.Gene> gotGenes = ExtractGenes(stmt);
                    for (int i = 0; i < gotGenes.Count; i += 1)
                    {
                        // This draws a uniform value in [min, max], rounds it to a multiple of
                        // StepSize (Math.Round's default midpoint rounding applies), then clamps
                        // it. For example, min 5, max 15, step 4, draw 14.9: 14.9/4 is 3.725,
                        // which rounds to 4, times 4 gives 16, clamped to 15. Multiples count from
                        // zero, not from min.
                        double gotNumber = Math.Min(gotGenes[i].Max, Math.Max(gotGenes[i].Min, Math.Round((rand.NextDouble() * (gotGenes[i].Max - gotGenes[i].Min) + gotGenes[i].Min) / gotGenes[i].StepSize) * gotGenes[i].StepSize));
                        // Two separate Gene objects with the same value, so the paired chromosomes
                        // do not share one instance.
                        Modulus.Evo2.Gene gene = new Modulus.Evo2.Gene(gotGenes[i].Tag, gotGenes[i].Max, gotGenes[i].Min, gotGenes[i].StepSize, gotNumber);
                        Modulus.Evo2.Gene gene2 = new Modulus.Evo2.Gene(gotGenes[i].Tag, gotGenes[i].Max, gotGenes[i].Min, gotGenes[i].StepSize, gotNumber);
                        yy.Add(gene);
                        yx.Add(gene2);
                    }
                    g.Add(yy);
                    g.Add(yx);
                }
                _genomes.Add(g);
                #endregion

                #region Send chromosome
                // The odd-indexed genome is female, with XY/XX chromosomes and its own random
                // values drawn from the same generator.
                g = new Modulus.Evo2.Genome();
                g.MutationRate = 0.05;
                g.Sex = Modulus.Evo2.Gender.Female;
                g.Error = 1.0;
                g.GenealogyInfo.PaternalName = "XP" + j.ToString();
                g.GenealogyInfo.MaternalName = "XM" + j.ToString();
                foreach (string stmt in lstStatements.Items)
                {
                    Modulus.Evo2.Chromosome xy = new Modulus.Evo2.Chromosome("XY" + stmt);
                    Modulus.Evo2.Chromosome xx = new Modulus.Evo2.Chromosome("XX" + stmt);
                    xy.Sex = Modulus.Evo2.Gender.Male;
                    xx.Sex = Modulus.Evo2.Gender.Female;
                    List<Modulus.Evo2.Gene> gotGenes = ExtractGenes(stmt);
                    for (int i = 0; i < gotGenes.Count; i += 1)
                    {
                        double gotNumber = Math.Min(gotGenes[i].Max, Math.Max(gotGenes[i].Min, Math.Round((rand.NextDouble() * (gotGenes[i].Max - gotGenes[i].Min) + gotGenes[i].Min) / gotGenes[i].StepSize) * gotGenes[i].StepSize));
                        Modulus.Evo2.Gene gene = new Modulus.Evo2.Gene(gotGenes[i].Tag, gotGenes[i].Max, gotGenes[i].Min, gotGenes[i].StepSize, gotNumber);
                        Modulus.Evo2.Gene gene2 = new Modulus.Evo2.Gene(gotGenes[i].Tag, gotGenes[i].Max, gotGenes[i].Min, gotGenes[i].StepSize, gotNumber);
                        xy.Add(gene);
                        xx.Add(gene2);
                    }
                    g.Add(xy);
                    g.Add(xx);
                }
                // The list alternates, so index 2j holds the male and 2j+1 holds the female genome
                // from pass j.
                _genomes.Add(g);
                #endregion
            }
        }

        /// <summary>
        /// Genes come out by suffix from 30 down to 0, in the order OHLC, EOP, AOP, MA, COMP, N
        /// within each suffix, with bare tags last. Each fixed placeholder spans 1 to its option
        /// count: four prices, six equality operators, five arithmetic operators, six moving
        /// averages, three logical operators, matching the dialog's labels.
        /// </summary>
        private List<Modulus.Evo2.Gene> ExtractGenes(string statement)
        {
            List<Modulus.Evo2.Gene> genes = new List<Modulus.Evo2.Gene>();
            //add numeric vars
            for (int i = 30; i > -1; i -= 1)
            {
                if (Uses(statement, "$OHLC" + i.ToString()))
                    genes.Add(new Modulus.Evo2.Gene("$OHLC" + i.ToString(), 4, 1, 1, 1));
                if (Uses(statement, "$EOP" + i.ToString()))
                    genes.Add(new Modulus.Evo2.Gene("$EOP" + i.ToString(), 6, 1, 1, 1));
                if (Uses(statement, "$AOP" + i.ToString()))
                    genes.Add(new Modulus.Evo2.Gene("$AOP" + i.ToString(), 5, 1, 1, 1));
                if (Uses(statement, "$MA" + i.ToString()))
                    genes.Add(new Modulus.Evo2.Gene("$MA" + i.ToString(), 6, 1, 1, 1));
                if (Uses(statement, "$COMP" + i.ToString()))
                    genes.Add(new Modulus.Evo2.Gene("$COMP" + i.ToString(), 3, 1, 1, 1));
                // Unlike the fixed placeholders, a $N gene is the one the user defined, found by
                // exact tag.
                if (Uses(statement, "$N" + i.ToString()))
                    genes.Add(GetNumVarAsGene("$N" + i.ToString()));
            }
            if (Uses(statement, "$OHLC"))
                genes.Add(new Modulus.Evo2.Gene("$OHLC", 4, 1, 1, 1));
            if (Uses(statement, "$EOP"))
                genes.Add(new Modulus.Evo2.Gene("$EOP", 6, 1, 1, 1));
            if (Uses(statement, "$AOP"))
                genes.Add(new Modulus.Evo2.Gene("$AOP", 5, 1, 1, 1));
            if (Uses(statement, "$MA"))
                genes.Add(new Modulus.Evo2.Gene("$MA", 6, 1, 1, 1));
            if (Uses(statement, "$COMP"))
                genes.Add(new Modulus.Evo2.Gene("$COMP", 3, 1, 1, 1));
            return genes;
        }

        /// <summary>
        /// True when the statement holds the tag itself: a digit after it makes another tag, so
        /// "$N12" does not hold "$N1" and "$OHLC2" does not hold "$OHLC".
        /// </summary>
        private static bool Uses(string statement, string tag)
        {
            // Escape is needed because "$" is a regex anchor; the lookahead rejects a digit right
            // after the tag.
            return Regex.IsMatch(statement, Regex.Escape(tag) + @"(?!\d)");
        }

        /// <summary>
        /// List.Find returns null when no stored gene has this tag.
        /// </summary>
        private Modulus.Evo2.Gene GetNumVarAsGene(string tag)
        {
            //find gene from list
            return _genes.Find((x) => x.Tag == tag);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing is true; the base class handles
            // the rest in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateGA));
            this.cmdOK = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtStatement = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtVarName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtStep = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.lstStatements = new System.Windows.Forms.ListBox();
            this.cmdAddStatement = new System.Windows.Forms.Button();
            this.cmdRemoveStatement = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.cmdAddVar = new System.Windows.Forms.Button();
            this.lstNumericVars = new System.Windows.Forms.ListBox();
            this.cmdRemoveVar = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(861, 503);
            this.cmdOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(87, 30);
            this.cmdOK.TabIndex = 0;
            this.cmdOK.Text = "&OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(16, 356);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(90, 15);
            this.label9.TabIndex = 20;
            this.label9.Text = "Substitutions";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(136, 401);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 17);
            this.label10.TabIndex = 21;
            this.label10.Text = "$OHLC";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(213, 401);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(178, 17);
            this.label11.TabIndex = 22;
            this.label11.Text = "Open, High, Low or Close price";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(213, 428);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(332, 38);
            this.label12.TabIndex = 24;
            this.label12.Text = "Simple, Exponential, Variable, Weighted, Triangular or Time Series Moving Average";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(136, 428);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(34, 17);
            this.label13.TabIndex = 23;
            this.label13.Text = "$MA";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(213, 374);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(227, 17);
            this.label14.TabIndex = 26;
            this.label14.Text = "Any equality operator: <  >  =  <>  >=  <=";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(136, 374);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(38, 17);
            this.label15.TabIndex = 25;
            this.label15.Text = "$EOP";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(13, 507);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(57, 15);
            this.label16.TabIndex = 28;
            this.label16.Text = "Preview";
            // 
            // txtPreview
            // 
            this.txtPreview.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.txtPreview.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPreview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.txtPreview.Location = new System.Drawing.Point(82, 507);
            this.txtPreview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtPreview.MaxLength = 300;
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.Size = new System.Drawing.Size(767, 20);
            this.txtPreview.TabIndex = 29;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(636, 374);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(212, 17);
            this.label17.TabIndex = 31;
            this.label17.Text = "Any arithmetic operator:  +  -  *   /  % ";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(576, 374);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(39, 17);
            this.label18.TabIndex = 30;
            this.label18.Text = "$AOP";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(637, 401);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(225, 17);
            this.label19.TabIndex = 33;
            this.label19.Text = "Any logical comparison: AND  OR   NOT";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(579, 401);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(50, 17);
            this.label20.TabIndex = 32;
            this.label20.Text = "$COMP";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(577, 443);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(359, 17);
            this.label21.TabIndex = 34;
            this.label21.Text = "Note: numeric postfixes may be used, e.g. $OHLC1, $AOP2, etc.";
            // 
            // txtStatement
            // 
            this.txtStatement.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtStatement.ForeColor = System.Drawing.Color.Gray;
            this.txtStatement.Location = new System.Drawing.Point(20, 46);
            this.txtStatement.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtStatement.MaxLength = 300;
            this.txtStatement.Name = "txtStatement";
            this.txtStatement.Size = new System.Drawing.Size(444, 20);
            this.txtStatement.TabIndex = 1;
            this.txtStatement.Text = "e.g. SMA($OHLC, $N1) > $OHLC2";
            this.txtStatement.Enter += new System.EventHandler(this.txtStatement_Enter);
            this.txtStatement.Leave += new System.EventHandler(this.txtStatement_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Add Statement";
            // 
            // txtVarName
            // 
            this.txtVarName.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtVarName.ForeColor = System.Drawing.Color.Gray;
            this.txtVarName.Location = new System.Drawing.Point(547, 46);
            this.txtVarName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtVarName.MaxLength = 10;
            this.txtVarName.Name = "txtVarName";
            this.txtVarName.Size = new System.Drawing.Size(60, 24);
            this.txtVarName.TabIndex = 5;
            this.txtVarName.Text = "$N1";
            this.txtVarName.Enter += new System.EventHandler(this.txtNumericVar_Enter);
            this.txtVarName.Leave += new System.EventHandler(this.txtNumericVar_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(503, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(146, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "Add Numeric Variable";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(503, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 17);
            this.label3.TabIndex = 4;
            this.label3.Text = "Name";
            // 
            // txtMax
            // 
            this.txtMax.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMax.ForeColor = System.Drawing.Color.Gray;
            this.txtMax.Location = new System.Drawing.Point(664, 46);
            this.txtMax.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtMax.MaxLength = 10;
            this.txtMax.Name = "txtMax";
            this.txtMax.Size = new System.Drawing.Size(60, 20);
            this.txtMax.TabIndex = 6;
            this.txtMax.Text = "15";
            this.txtMax.Enter += new System.EventHandler(this.txtMax_Enter);
            this.txtMax.Leave += new System.EventHandler(this.txtMax_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(629, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 17);
            this.label4.TabIndex = 6;
            this.label4.Text = "Max";
            // 
            // txtMin
            // 
            this.txtMin.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMin.ForeColor = System.Drawing.Color.Gray;
            this.txtMin.Location = new System.Drawing.Point(777, 46);
            this.txtMin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtMin.MaxLength = 10;
            this.txtMin.Name = "txtMin";
            this.txtMin.Size = new System.Drawing.Size(60, 20);
            this.txtMin.TabIndex = 7;
            this.txtMin.Text = "5";
            this.txtMin.Enter += new System.EventHandler(this.txtMin_Enter);
            this.txtMin.Leave += new System.EventHandler(this.txtMin_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(745, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 17);
            this.label5.TabIndex = 8;
            this.label5.Text = "Min";
            // 
            // txtStep
            // 
            this.txtStep.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtStep.ForeColor = System.Drawing.Color.Gray;
            this.txtStep.Location = new System.Drawing.Point(890, 46);
            this.txtStep.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtStep.MaxLength = 10;
            this.txtStep.Name = "txtStep";
            this.txtStep.Size = new System.Drawing.Size(60, 20);
            this.txtStep.TabIndex = 8;
            this.txtStep.Text = "1";
            this.txtStep.Enter += new System.EventHandler(this.txtStep_Enter);
            this.txtStep.Leave += new System.EventHandler(this.txtStep_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(853, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 17);
            this.label6.TabIndex = 10;
            this.label6.Text = "Step";
            // 
            // lstStatements
            // 
            this.lstStatements.FormattingEnabled = true;
            this.lstStatements.HorizontalScrollbar = true;
            this.lstStatements.ItemHeight = 17;
            this.lstStatements.Location = new System.Drawing.Point(20, 133);
            this.lstStatements.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lstStatements.Name = "lstStatements";
            this.lstStatements.ScrollAlwaysVisible = true;
            this.lstStatements.Size = new System.Drawing.Size(444, 157);
            this.lstStatements.TabIndex = 3;
            this.lstStatements.SelectedIndexChanged += new System.EventHandler(this.lstStatements_SelectedIndexChanged);
            this.lstStatements.SelectedValueChanged += new System.EventHandler(this.lstStatements_SelectedValueChanged);
            // 
            // cmdAddStatement
            // 
            this.cmdAddStatement.Location = new System.Drawing.Point(377, 80);
            this.cmdAddStatement.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdAddStatement.Name = "cmdAddStatement";
            this.cmdAddStatement.Size = new System.Drawing.Size(87, 25);
            this.cmdAddStatement.TabIndex = 2;
            this.cmdAddStatement.Text = "Add";
            this.cmdAddStatement.UseVisualStyleBackColor = true;
            this.cmdAddStatement.Click += new System.EventHandler(this.cmdAddStatement_Click);
            // 
            // cmdRemoveStatement
            // 
            this.cmdRemoveStatement.Enabled = false;
            this.cmdRemoveStatement.Location = new System.Drawing.Point(377, 299);
            this.cmdRemoveStatement.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdRemoveStatement.Name = "cmdRemoveStatement";
            this.cmdRemoveStatement.Size = new System.Drawing.Size(87, 25);
            this.cmdRemoveStatement.TabIndex = 4;
            this.cmdRemoveStatement.Text = "Remove";
            this.cmdRemoveStatement.UseVisualStyleBackColor = true;
            this.cmdRemoveStatement.Click += new System.EventHandler(this.cmdRemoveStatement_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 109);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(163, 17);
            this.label7.TabIndex = 15;
            this.label7.Text = "Statements (chromosomes)";
            // 
            // cmdAddVar
            // 
            this.cmdAddVar.Location = new System.Drawing.Point(864, 80);
            this.cmdAddVar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdAddVar.Name = "cmdAddVar";
            this.cmdAddVar.Size = new System.Drawing.Size(87, 25);
            this.cmdAddVar.TabIndex = 9;
            this.cmdAddVar.Text = "Add";
            this.cmdAddVar.UseVisualStyleBackColor = true;
            this.cmdAddVar.Click += new System.EventHandler(this.cmdAddVar_Click);
            // 
            // lstNumericVars
            // 
            this.lstNumericVars.FormattingEnabled = true;
            this.lstNumericVars.HorizontalScrollbar = true;
            this.lstNumericVars.ItemHeight = 17;
            this.lstNumericVars.Location = new System.Drawing.Point(500, 133);
            this.lstNumericVars.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lstNumericVars.Name = "lstNumericVars";
            this.lstNumericVars.ScrollAlwaysVisible = true;
            this.lstNumericVars.Size = new System.Drawing.Size(444, 157);
            this.lstNumericVars.TabIndex = 10;
            this.lstNumericVars.SelectedIndexChanged += new System.EventHandler(this.lstNumericVars_SelectedIndexChanged);
            // 
            // cmdRemoveVar
            // 
            this.cmdRemoveVar.Enabled = false;
            this.cmdRemoveVar.Location = new System.Drawing.Point(890, 298);
            this.cmdRemoveVar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdRemoveVar.Name = "cmdRemoveVar";
            this.cmdRemoveVar.Size = new System.Drawing.Size(87, 25);
            this.cmdRemoveVar.TabIndex = 11;
            this.cmdRemoveVar.Text = "Remove";
            this.cmdRemoveVar.UseVisualStyleBackColor = true;
            this.cmdRemoveVar.Click += new System.EventHandler(this.cmdRemoveVar_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(503, 107);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(156, 17);
            this.label8.TabIndex = 19;
            this.label8.Text = "Numeric Variables (genes)";
            // 
            // frmCreateGA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(966, 561);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.txtPreview);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cmdRemoveVar);
            this.Controls.Add(this.lstNumericVars);
            this.Controls.Add(this.cmdAddVar);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cmdRemoveStatement);
            this.Controls.Add(this.cmdAddStatement);
            this.Controls.Add(this.lstStatements);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtStep);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtVarName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtStatement);
            this.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateGA";
            this.Sizable = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Genetic Programming Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
