// Stand-in for the UHF chip reader DLL (a device): it reports that no reader is attached.
namespace RenviNia.Util
{
    public class ReaderWADLL
    {
        private static ReaderWADLL instance;

        public static ReaderWADLL GetInstance()
        {
            if (instance == null)
            {
                instance = new ReaderWADLL();
            }
            return instance;
        }

        /// <summary>
        /// No reader to connect to: false.
        /// </summary>
        public bool ConnectReader()
        {
            return false;
        }

        /// <summary>
        /// No tag is read without a reader: "".
        /// </summary>
        public string ThreadReaderEPC()
        {
            return "";
        }

        public void CloseReader()
        {
        }
    }
}
