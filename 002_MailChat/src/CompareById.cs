using System.Collections.Generic;

namespace MailChatControl
{
    public class MessageCompareById : IEqualityComparer<MCMessage>
    {
        public bool Equals(MCMessage x, MCMessage y)
        {
            return true; }

        public int GetHashCode(MCMessage obj)
        {
            return 0; 
        }
    }
}
