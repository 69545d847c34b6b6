/*
 * Turns each Apparence value into a factory that builds a WinForms control showing a given text.
 * All three factories use the system default font, bold when isLabel is true and regular
 * otherwise. A Label docks to fill its cell and aligns right when isLabel is true, left otherwise.
 * The button and the text box size themselves automatically, and the text box is read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using PrileRix;

namespace NPrileRix {
    static class Apparences {
        /// <summary>
        /// Returns the factory without creating a control. Any enum value other than the three
        /// handled throws ArgumentOutOfRangeException.
        /// </summary>
        public static Func<string, bool, Control> Parse(this Apparence apparence) {
            switch (apparence) {
                case Apparence.Button: return Button;
                case Apparence.Label: return Label;
                case Apparence.TextBox: return TextBox;
                default: throw new System.ArgumentOutOfRangeException("apparence");
            }
        }

        /// <summary>
        /// Shortcut that picks the factory and calls it at once.
        /// </summary>
        public static Control GetControl(this Apparence apparence, string text, bool isLabel) {
            return apparence.Parse()(text, isLabel);
        }

        private static Control Label(string text, bool isLabel) {
            return new Label {
                Font = new Font(SystemFonts.DefaultFont, isLabel ? FontStyle.Bold : FontStyle.Regular),
                Text = text,
                AutoSize = true,
                TextAlign = isLabel ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill,
            };
        }

        private static Control Button(string text, bool isLabel) {
            return new NButton {
                Font = new Font(SystemFonts.DefaultFont, isLabel ? FontStyle.Bold : FontStyle.Regular),
                Text = text,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
        }

        private static Control TextBox(string text, bool isLabel) {
            return new NTextBox {
                Font = new Font(SystemFonts.DefaultFont, isLabel ? FontStyle.Bold : FontStyle.Regular),
                Text = text,
                AutoSize = true,
                ReadOnly = true,
            };
        }
    }
}
