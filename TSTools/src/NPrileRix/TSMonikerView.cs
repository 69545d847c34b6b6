/*
 * Shows selected moniker fields of the current time series as label/value pairs laid out in a
 * table. Changing Fields, Multiline, LabelApparence or ValueApparence rebuilds every control
 * through RefreshPresentation. That rebuild recreates the pairs, records each value control under
 * its field in valueControls, and then redraws. RedrawTS only writes text into the recorded value
 * controls, so it depends on the latest rebuild. TSChanged calls it for series held in the
 * collection, and series can be dropped onto the view through the presentation drag handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace NPrileRix
{
    using log4net;

    using PrileRix.TSViewBase;
    using Nevron.UI.WinForm.Controls;
    using CylaTec.TimeSeries.SimpleTS.Series;
    using TSProviders;

    public class TSMonikerView : ATSView
    {
        static readonly ILog LOGGER = LogManager.GetLogger(typeof(TSMonikerView));

        /// <summary>
        /// Maps each displayed field to the value controls that show it; CreateControls rebuilds it
        /// and RedrawTS reads it. A set per key lets a field listed twice in Fields own two
        /// controls that both receive the same text.
        /// </summary>
        private readonly IDictionary<MonikerField, HashSet<Control>> valueControls;

        NRichTextBox nRichTextBox1;

        IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.nRichTextBox1 = new Nevron.UI.WinForm.Controls.NRichTextBox();
            this.SuspendLayout();

            this.nRichTextBox1.Dock = DockStyle.Fill;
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


        public TSMonikerView()
            : base()
        {
            // This must exist before RefreshPresentation runs at the end of the constructor,
            // because CreateControls clears it and RedrawTS walks it.
            valueControls = new Dictionary<MonikerField, HashSet<Control>>();

            InitializeComponent();

            //Coming from presentation
            DragDrop += Presentation_DragDrop;
            DragEnter += Presentation_DragEnter;
            DragOver += Presentation_DragOver;
            AllowDrop = true;

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            RefreshPresentation();
        }

        public override Control Presentation
        {
            get { return nRichTextBox1; }
        }


        protected override void TSChanged(TS ts)
        {
            // Changes to series outside this view's collection are ignored, and redraw failures
            // are logged instead of being thrown back to the notifier.
            if (m_collection.Contains(ts))
            {
                try
                {
                    RedrawTS(ts);
                }
                catch (Exception e)
                {
                    LOGGER.Error("When Redrawing", e);
                }
            }
        }

        Boolean multiline = false;

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category("TSMonikerView")]
        public Boolean Multiline
        {
            get { return multiline; }
            set
            {
                if (multiline == value)
                {
                    return;
                }
                multiline = value;
                RefreshPresentation();
            }
        }

        Control CreatePanel(Control[] controls)
        {
            var panel = new TableLayoutPanel();
            // Controls arrive as label/value pairs. With three fields (six controls), multiline
            // gives 2 columns by 3 rows, and single-line gives 6 columns by 1 row.
            panel.ColumnCount = multiline ? 2 : controls.Length;
            panel.RowCount = multiline ? controls.Length / 2 : 1;
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            panel.Controls.AddRange(controls);

            return panel;
        }

        private Control AddValueControl(MonikerField field, Control control)
        {
            if (!valueControls.ContainsKey(field))
            {
                valueControls.Add(field, new HashSet<Control>());
            }

            valueControls[field].Add(control);

            return control;
        }

        MonikerField[] fields = new MonikerField[] { };

        [System.ComponentModel.Category("TSMonikerView")]
        public MonikerField[] Fields { 
            get { return fields; }
            set
            {
                // Arrays compare by reference here. Assigning a new array with the same fields
                // still rebuilds, while changing the current array in place does not.
                if (Object.Equals(fields, value))
                {
                    return;
                }

                fields = value;
                RefreshPresentation();
            }
        }

        Apparence labelApparence = Apparence.Label;
        [System.ComponentModel.DefaultValue(Apparence.Label)]
        [System.ComponentModel.Category("TSMonikerView")]
        public Apparence LabelApparence
        {
            get { return labelApparence; }
            set
            {
                if (labelApparence == value)
                {
                    return;
                }

                labelApparence = value;
                RefreshPresentation();
            }
        }

        Apparence valueApparence = Apparence.Button;
        [System.ComponentModel.Category("TSMonikerView")]
        [System.ComponentModel.DefaultValue(Apparence.Button)]
        public Apparence ValueApparence
        {
            get { return valueApparence; }
            set
            {
                if (valueApparence == value)
                {
                    return;
                }

                valueApparence = value;
                RefreshPresentation();
            }
        }

        private Control[] CreateControls()
        {
            var labelCreator = Apparences.Parse(labelApparence);
            var valueCreator = Apparences.Parse(valueApparence);

            // Previous value controls are forgotten because the rebuild replaces them. New ones
            // start with empty text until RedrawTS fills them.
            valueControls.Clear();

            IList<Control> controls = new List<Control>();
            foreach (var field in fields)
            {
                controls.Add(labelCreator(MonikerFieldHelper.GetLabel(field) + " :", true));

                controls.Add(this.AddValueControl(field, valueCreator(string.Empty, false)));

            }
            return controls.ToArray();
        }

        protected override void RedrawTS(TS ts)
        {
            String str;

            foreach (var pair in valueControls)
            {
                // With no series, every value control shows the formatter's Empty text; otherwise
                // each field's text comes from the series moniker.
                str = ts != null ? MonikerFieldHelper.GetText(pair.Key, ts.Moniker) : m_tsDataFormatter.Empty;

                foreach (var control in pair.Value)
                {
                    control.Text = str;
                }

            }

        }

        private void RefreshPresentation()
        {
            // Layout is suspended while the panel is replaced, and the redraw runs last because
            // the new value controls are still blank.
            SuspendLayout();

            Controls.Clear();

            Controls.Add(CreatePanel(CreateControls()));

            ResumeLayout();

            RedrawTS(TS);
        }

    }
}
