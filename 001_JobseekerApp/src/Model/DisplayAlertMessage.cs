/*
 * Holds the text of one alert. A missing accept caption becomes the localized "ok" text, and a
 * cancel caption that is left out stays null.
 */
using JobseekerApp.Utils;

namespace JobseekerApp.Model
{
    public class DisplayAlertMessage
    {
        public DisplayAlertMessage(string title, string description, string acceptButtonText = null, string cancelButtonText = null)
        {
            Title = title;
            Message = description;
            Accept = acceptButtonText ?? Localize.GetString("ok");
            Cancel = cancelButtonText;
        }

        public string Title { get; }

        public string Message { get; }

        public string Accept { get; }

        public string Cancel { get; }
    }
}
