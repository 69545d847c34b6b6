/*
 * Shows chosen fields of a series' moniker as label/value control pairs laid out in a table panel.
 * Changing Multiline, Fields, LabelApparence or ValueApparence rebuilds every control through
 * RefreshPresentation. The rebuild creates the controls, records each value control under its
 * field in valueControls, and redraws with the current series. RedrawTS only writes text into
 * those recorded value controls, so a redraw never changes the layout. TSChanged redraws only for
 * series in the view's collection, and it logs redraw errors rather than throwing them. The
 * constructor wires the drag events and enables dropping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.ComponentModel;
using Nevron.UI.WinForm.Controls;
using System.Drawing;
using log4net;

namespace NPrileRix {
    /// <summary>
    /// See <see cref="Localize"/> and <see cref="Apparence"/> classes to have more information about labeling.
    /// </summary>
    public class TSMonikerView : ATSView {

        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TSMonikerView));

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Maps each displayed field to the value controls showing it. CreateControls clears and
        /// refills it, and RedrawTS reads it.
        /// </summary>
        private readonly IDictionary<MonikerField, HashSet<Control>> valueControls = new Dictionary<MonikerField, HashSet<Control>>();

        /// <summary>
        /// Gets or sets a value indicating whether the display space the moniker values vertically or horizontaly
        /// </summary>
        [DefaultValue(false), Category("TSMonikerView")]
        public bool Multiline {
            get { 
                return multiline; 
            }
            set {
                // An unchanged value returns early, avoiding a full rebuild of the controls.
                if (multiline == value) {
                    return;
                }
                multiline = value;
                RefreshPresentation();
            }
        }
        private bool multiline = false;

        /// <summary>
        /// Gets or sets the displayed monilker values.
        /// </summary>
        [Category("TSMonikerView")]
        public MonikerField[] Fields {
            get { 
                return fields; 
            }
            set {
                // Object.Equals on arrays compares references. Assigning a new array with the same
                // contents still rebuilds, but editing the current array in place triggers
                // nothing.
                if (Object.Equals(fields, value)) {
                    return;
                }
                fields = value;
                RefreshPresentation();
            }
        }
        /// <summary>
        /// Starts as a single-element array holding MonikerField's default value, so one
        /// label/value pair is shown initially.
        /// </summary>
        MonikerField[] fields = new MonikerField[1];

        /// <summary>
        /// Gets or sets the labels's appearence
        /// </summary>
        /// <seealso cref="Apparence"/>
        [Category("TSMonikerView"), DefaultValue(Apparence.Label)]
        public Apparence LabelApparence {
            get { 
                return labelApparence; 
            }
            set {
                if (labelApparence == value) {
                    return;
                }
                labelApparence = value;
                RefreshPresentation();
            }
        }
        /// <summary>
        /// There is no initializer, so this starts at the enum's zero value.
        /// </summary>
        Apparence labelApparence;

        /// <summary>
        /// Gets or sets the values's appearence
        /// </summary>
        /// <seealso cref="Apparence"/>
        [Category("TSMonikerView"), DefaultValue(Apparence.Button)]
        public Apparence ValueApparence {
            get { 
                return valueApparence; 
            }
            set {
                if (valueApparence == value) {
                    return;
                }
                valueApparence = value;
                RefreshPresentation();
            }
        }
        Apparence valueApparence = Apparence.Button;

        /// <summary>
        /// Initializes a new instance of TSMonikerView
        /// </summary>
        public TSMonikerView() {
            InitializeComponent();
            DragDrop += Presentation_DragDrop;
            DragEnter += Presentation_DragEnter;
            DragOver += Presentation_DragOver;
            AllowDrop = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Builds the initial controls from the default fields. At this point TS is whatever
            // the base class holds.
            RefreshPresentation();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.nRichTextBox1 = new Nevron.UI.WinForm.Controls.NRichTextBox();
            this.SuspendLayout();
            // 
            // nRichTextBox1
            // 
            this.nRichTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nRichTextBox1.Location = new System.Drawing.Point(0, 0);
            this.nRichTextBox1.Name = "nRichTextBox1";
            this.nRichTextBox1.ReadOnly = true;
            this.nRichTextBox1.Size = new System.Drawing.Size(618, 236);
            this.nRichTextBox1.TabIndex = 0;
            // 
            // TSMonikerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nRichTextBox1);
            this.Name = "TSMonikerView";
            this.Size = new System.Drawing.Size(618, 236);
            this.ResumeLayout(false);

        }

        private Nevron.UI.WinForm.Controls.NRichTextBox nRichTextBox1;

        /// <summary>
        /// Gets the actual presentation (<see cref="NRichTextBox"/>)
        /// </summary>
        public override Control Presentation {
            get { return nRichTextBox1; }
        }

        protected override void TSChanged(CylaTec.TimeSeries.SimpleTS.Series.TS ts) {
            // Changes to series outside this view's collection are ignored.
            if (!m_collection.Contains(ts)) {
                return;
            }
            try {
                RedrawTS(ts);
            } catch (Exception ex) {
                LOGGER.Error("When Redrawing", ex);
            }
        }

        private Control CreatePanel(Control[] controls) {
            TableLayoutPanel res = new TableLayoutPanel();
            // Multiline uses two columns with half as many rows as controls. For 3 fields there
            // are 6 controls, giving 2 columns and 3 rows; otherwise it gives 6 columns and 1 row.
            res.ColumnCount = multiline ? 2 : controls.Length;
            res.RowCount = multiline ? controls.Length / 2 : 1;
            res.AutoSize = true;
            res.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            res.Controls.AddRange(controls);
            return res;
        }

        /// <summary>
        /// Returns the same control it registers, so it can be used inline while the control list
        /// is being built.
        /// </summary>
        private Control AddValueControl(MonikerField field, Control control) {
            if (!valueControls.ContainsKey(field)) {
                valueControls.Add(field, new HashSet<Control>());
            }
            valueControls[field].Add(control);
            return control;
        }

        /// <summary>
        /// Apparences.Parse turns each appearance into a factory delegate taking text and a flag.
        /// Labels get the field label plus " :" with true, and values start empty with false.
        /// </summary>
        private Control[] CreateControls() {
            var ld = Apparences.Parse(labelApparence);
            var vd = Apparences.Parse(valueApparence);

            // Clearing first means controls from a previous layout no longer receive text on
            // redraw.
            valueControls.Clear();

            IList<Control> list = new List<Control>();
            foreach (MonikerField field in fields) {
                list.Add(ld(MonikerFieldHelper.GetLabel(field) + " :", true));
                list.Add(AddValueControl(field, vd(string.Empty, false)));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Redraws the control.
        /// </summary>
        /// <param name="ts">The associated <see cref="TS"/> </param>
        protected override void RedrawTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts) {
            foreach (var pair in valueControls) {
                // With no series, each value control shows the formatter's Empty text instead of
                // moniker text.
                string label = ts != null ? MonikerFieldHelper.GetText(pair.Key, ts.Moniker) : m_tsDataFormatter.Empty;
                foreach (Control l in pair.Value) {
                    l.Text = label;
                }
            }
        }

        private void RefreshPresentation() {
            SuspendLayout();
            // Removes every child control, including the panel built by the previous refresh,
            // before adding the new one.
            Controls.Clear();
            Controls.Add(CreatePanel(CreateControls()));
            ResumeLayout();
            // The new value controls are created empty, so this redraw fills them from the current
            // series.
            RedrawTS(TS);
        }

    }
}
