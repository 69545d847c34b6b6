/*
 * Shows log4net events in a read-only rich text box through a RichTextBoxAppender that the
 * constructor creates, gives the repository's threshold and a default pattern layout, and
 * registers with BasicConfigurator. The level combo box, the editable logger-name combo box and a
 * popup pattern editor write back into the appender's Threshold, a CustomFilter's LoggerToMatch
 * and the appender's Layout. Threshold, pattern, clear and text changes each raise one of the
 * Action<LogControl> events. The logger-name list is refilled whenever the repository's
 * configuration changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using Nevron.UI.WinForm.Controls;
using TSProviders;
using log4net.Filter;

namespace Demetra
{
	/// <summary>
	/// User control that writes log4net events in a RichTextBox.
	/// </summary>
	public partial class LogControl : UserControl
	{
        #region Events
        /// <summary>
        /// Each event is raised through EventHelper.Fire with this control as argument;
        /// ThresholdChanged and ConversionPatternChanged fire only when the value actually changes.
        /// </summary>
        public event Action<LogControl> Cleared;
        public event Action<LogControl> ThresholdChanged;
        public event Action<LogControl> ContentChanged;
        public event Action<LogControl> ConversionPatternChanged;
        #endregion

        #region Variables
        /// <summary>
        /// Threshold and ConversionPattern read and write this appender's state directly, so it is
        /// the single source of both values.
        /// </summary>
        private readonly RichTextBoxAppender appender;

        private Nevron.UI.WinForm.Controls.NPopup m_Popup;

	    /// <summary>
	    /// Becomes the appender's only filter in the constructor and is updated in place by the
	    /// name combo box handlers.
	    /// </summary>
	    private CustomFilter filter;

        private NRichTextBox box;

        private SyntaxHighlighter syntaxHighlighter;

        public LogControl()
        {
            InitializeComponent();

            this.appender = new RichTextBoxAppender(logRichTextBox);
            appender.Threshold = LogManager.GetRepository().Threshold;
            appender.Layout = new PatternLayout("%timestamp [%thread] %level %logger %ndc - %message%newline");

            // Levels are sorted ascending by Level's own comparison, one item each, with the Level
            // object kept in Tag for SelectLevel and the selection handler.
            foreach (var level in LogManager.GetRepository().LevelMap.AllLevels.Cast<Level>().OrderBy(o => o))
            {
                NListBoxItem item = new NListBoxItem();
                item.Tag = level;
                item.Text = level.DisplayName;
                levelComboBox.Items.Add(item);
            }
            // The initial selection is made before SelectedIndexChanged is subscribed, so building
            // the control does not run the Threshold setter or fire ThresholdChanged.
            SelectLevel(appender.Threshold);
            log4net.Config.BasicConfigurator.Configure(appender);
            levelComboBox.SelectedIndexChanged += levelComboBox_SelectedIndexChanged;
            // Fills the name list once for the current state, since the handler is subscribed only
            // after Configure has run.
            LogControl_ConfigurationChanged(null, null);
            LogManager.GetRepository().ConfigurationChanged += new log4net.Repository.LoggerRepositoryConfigurationChangedEventHandler(LogControl_ConfigurationChanged);

            filter = new CustomFilter();
            // Any filters already on the appender are dropped first, so CustomFilter alone decides
            // which events reach the box.
            appender.ClearFilters();
            appender.AddFilter(filter);

            // Pattern window
	        box = new NRichTextBox();

            syntaxHighlighter = new SyntaxHighlighter(ConversionPatternSyntax.Regex());
            syntaxHighlighter.Register(box);


            // The popup is anchored to patternButton and hosts box, whose text the syntax
            // highlighter colours as a conversion pattern.
            m_Popup = new NPopup();
            m_Popup.Size = new Nevron.GraphicsCore.NSize(400, 100);
            m_Popup.SizeStyle = Nevron.UI.PopupSizeStyle.Resizable;
            m_Popup.Padding = new Nevron.UI.NPadding(4);
            m_Popup.PlacementTarget = patternButton;
            m_Popup.HostedControl = box;

        }

        #endregion

	    void LogControl_ConfigurationChanged(object sender, EventArgs e)
	    {
            nameComboBox.Items.Clear();
            nameComboBox.Items.AddRange(LogManager.GetRepository().GetCurrentLoggers().Select(o => o.Name).ToArray());
	    }

	    private static readonly ILog LOGGER = LogManager.GetLogger(typeof(LogControl));

        #region Methods

        private void clearButton_Click(object sender, EventArgs e)
        {
            this.Clear();
        }

		private void logRichTextBox_TextChanged(object sender, EventArgs e)
		{
		    RichTextBox rtb = (RichTextBox) sender;

            this.clearButton.Enabled = rtb.Text.Length > 0;
            rtb.ScrollToCaret();
		    EventHelper.Fire(this.ContentChanged, LOGGER, this);
		}

        private void levelComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The equality check stops a loop: the Threshold setter calls SelectLevel, which
            // changes the index and re-enters here with an equal level.
            Level l = (Level)((NListBoxItem)levelComboBox.SelectedItem).Tag;
            if (appender.Threshold != l)
            {
                Threshold = l;
            }
        }

        /// <summary>
        /// The items are NListBoxItem wrappers that hold their level in Tag, so the item is found
        /// by the level's name.
        /// </summary>
        private void SelectLevel(Level level)
        {
            // Matches by Name rather than by reference; if nothing matches the selection is left
            // as it is.
            for (int i = 0; i < levelComboBox.Items.Count; ++i)
                if (((Level)levelComboBox.Items[i].Tag).Name == level.Name)
                    levelComboBox.SelectedIndex = i;
        }

        /// <summary>
        /// Clears the log content
        /// </summary>
        public void Clear() {
			logRichTextBox.Clear();
		    EventHelper.Fire(this.Cleared, LOGGER, this);
		}

        #endregion

        #region Properties

        [TypeConverter(typeof(LevelConverter))]
        public Level Threshold
        {
            get { return appender.Threshold; }
            set
            {
                // A null value is never equal here, so it reaches the next line and is replaced by
                // the repository threshold.
                if (appender.Threshold.Equals(value))
                {
                    return;
                }
                appender.Threshold = value ?? LogManager.GetRepository().Threshold;
                SelectLevel(appender.Threshold);
                EventHelper.Fire(this.ThresholdChanged, LOGGER, this);
            }
        }

        public string ConversionPattern
        {
            get
            {
                return ((PatternLayout) appender.Layout).ConversionPattern;
            }
            set
            {
                // Null or empty values fail this comparison and then restore the same default
                // pattern the constructor uses.
                if (((PatternLayout) appender.Layout).ConversionPattern.Equals(value)){
                    return;
                } 

                appender.Layout = new PatternLayout(string.IsNullOrEmpty(value)?"%timestamp [%thread] %level %logger %ndc - %message%newline":value);

                EventHelper.Fire(this.ConversionPatternChanged, LOGGER, this);
            }
        }

        private void patternButton_Click(object sender, EventArgs e)
        {

            box.Text = ConversionPattern;
            // The VisibleChanged handler, which reruns highlighting when the popup shows box, is
            // attached only while box has no handle, which avoids stacking handlers once the
            // handle exists.
            if (!box.IsHandleCreated)
            {
                box.VisibleChanged += 
                    (object s, EventArgs ea) => 
                        {syntaxHighlighter.TextChanged(box);};
            }

            m_Popup.Display();

            // Goes through the setter, so an unchanged text raises no ConversionPatternChanged.
            ConversionPattern = box.Text;
        }

        private void nameComboBox_TextChanged(object sender, EventArgs e)
        {
            // Typed text becomes the filter directly; clearing the text makes CustomFilter accept
            // every event again.
            filter.LoggerToMatch = nameComboBox.Text;
        }

        private void nameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (nameComboBox.SelectedItem != null)
                filter.LoggerToMatch = nameComboBox.SelectedItem.ToString();
        }
        #endregion
        /// <summary>
        /// An empty LoggerToMatch accepts everything; otherwise log4net's prefix match decides, and
        /// its Neutral (no match) becomes Deny, so only loggers named with that prefix pass, e.g.
        /// "A" lets "A.B" through.
        /// </summary>
        private class CustomFilter : LoggerMatchFilter
        {
            public override FilterDecision Decide(LoggingEvent loggingEvent)
            {
                if (string.IsNullOrEmpty(LoggerToMatch))
                    return FilterDecision.Accept;

                var decision = base.Decide(loggingEvent);
                if (decision != FilterDecision.Neutral)
                    return decision;

                return FilterDecision.Deny;
            }
        }
	}
}
