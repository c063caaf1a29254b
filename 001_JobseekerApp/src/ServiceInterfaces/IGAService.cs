/*
 * Screen, event and timing reporting; SendScreenView has no parameters, so the screen it reports
 * must come from implementation state such as the value given to SetScreenName.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface IGAService
    {
        void SetScreenName(string screenName);
        void SendScreenView();
        void SendEvent(string action, string category, string label, long? value);
        void SendTiming(string category, long intervalMilliSecs, string name, string label);
        void SetUserId(string userId);

    }
}
