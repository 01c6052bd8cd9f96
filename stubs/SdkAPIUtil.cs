// Stand-in for the ID-card reader SDK (a device): it reports that no reader is attached.
namespace RenviNia.Util
{
    public class SdkAPIUtil
    {
        private static SdkAPIUtil instance;

        /// <summary>
        /// A reader is never running here.
        /// </summary>
        public static bool APIRUN_FLG = false;

        public static SdkAPIUtil GetInstance()
        {
            if (instance == null)
            {
                instance = new SdkAPIUtil();
            }
            return instance;
        }

        /// <summary>
        /// No card is read without a reader: "".
        /// </summary>
        public string getIdentityCardInfo()
        {
            return "";
        }
    }
}
