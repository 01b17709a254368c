/*
 * A NumericUpDown that shows Prefix before its value, or blank text when ShowValue is false;
 * ShowValue starts false, so the text stays empty until it is set.
 */
using System.Windows.Forms;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class PrefixedNumericUpDown : NumericUpDown
    {
        

        /// <summary>
        /// A Prefix, that can be added to the NumericControls Text.
        /// </summary>
        public string Prefix { get; set; }
        public bool ShowValue { get; set; }

        protected override void UpdateEditText()
        {
            base.UpdateEditText();

            // Marks the next text change as programmatic, so the prefixed or blank text is not
            // taken as a user edit to be parsed into Value.
            ChangingText = true;
            if (!ShowValue)
            {
                Text = string.Empty;
                return;
            }
            Text = Prefix + Text;
        }
  
    }
}
