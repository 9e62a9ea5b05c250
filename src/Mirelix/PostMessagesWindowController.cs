/*
 * Message-box pop-up. Each button handler records its MessageAnswer and then closes through the
 * inherited fade-out, so Answer already holds the choice when the close delegate runs. Caption and
 * Message read and write the assigned Text labels.
 */
using Mirelix;
using UnityEngine;
using UnityEngine.UI;


namespace Mirelix
{
    public enum MessageAnswer { None, Cancel, Yes, No, Immediately}

    public class PostMessagesWindowController : PopUpsController
    {
        public Text caption;
        public Text message;
        public Button yesButton;
        public Button noButton;
        public Button cancelButton;
        public Image publishImage;
        public Text publishText;

        /// <summary>
        /// Starts as None and is not reset when the window reopens, so Answer returns the last
        /// click until a new one is made.
        /// </summary>
        MessageAnswer answer = MessageAnswer.None;

        #region Public methods

        public MessageAnswer Answer { get { return answer; } }    
        
        public override void RefreshWindow()
        {
            base.RefreshWindow();
        }
        #endregion

        #region Internal methods

        public void Cancel_Click()
        {
            answer = MessageAnswer.Cancel;
            CloseWindow();
        }

        public void Yes_Click()
        {
            answer = MessageAnswer.Yes;
            CloseWindow();
        }

        public void No_Click()
        {
            answer = MessageAnswer.No;
            CloseWindow();
        }

        public string Caption
        {
            get
            {
                // An unassigned label fails Unity's object check: the getter returns an empty
                // string and the setter does nothing.
                if (caption) return caption.text;
                return string.Empty;
            }
            set
            {
                if (caption) caption.text = value;
            }
        }

        public string Message
        {
            get
            {
                if (message) return message.text;
                return string.Empty;
            }
            set
            {
                if (message) message.text = value;
            }
        }

        #endregion
    }
}
