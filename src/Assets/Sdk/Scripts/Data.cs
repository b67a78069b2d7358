/*
 * Holds five string fields together and has no behavior of its own.
 */
namespace Assets.Sdk.Scripts
{
    public class Data
    {
        public string id;
        public string state;
        public string timeInterval;
        public string totalClickTime;
        public string act;
    }
}
