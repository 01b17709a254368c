/*
 * A NumericUpDown spinner that records which arrow was pressed last, so a value-changed handler
 * can read LastButtonClicked to tell an increment from a decrement.
 */
using System.Windows.Forms;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    /// <summary>
    /// This controls inherits from the standard numeric control but also keeps track of which button has been
    /// last clicked. There were issues showing the correct event firing based on what button was clicked. 
    /// </summary>
    public class DeterministicNumericUpDown : System.Windows.Forms.NumericUpDown
    {
        #region Public Types
        public enum ButtonType
        {
            UpButton,
            DownButton
        };
        #endregion
        #region Properties

        /// <summary>
        /// Holds UpButton, the first enum member, until an arrow is pressed; typing a value
        /// directly does not change it.
        /// </summary>
        public ButtonType LastButtonClicked { get; private set; }

        #endregion
        #region Button Overriders
        /// <summary>
        /// Required override for the UpButton
        /// </summary>
        public override void UpButton()
        {
            // Set before the base call, because the base call changes Value and raises
            // ValueChanged, whose handlers must already see the new button.
            LastButtonClicked = ButtonType.UpButton;
            base.UpButton();
        }

        /// <summary>
        /// Required override for the DownButton
        /// </summary>
        public override void DownButton()
        {
            LastButtonClicked = ButtonType.DownButton;
            base.DownButton();
        }

        #endregion
    }
}
