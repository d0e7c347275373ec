/*
 * Compares MCMessage objects by Id alone: equal Ids, null included, make two messages equal, and a
 * null Id hashes to 0.
 */
using System.Collections.Generic;

namespace MailChatControl
{
    public class MessageCompareById : IEqualityComparer<MCMessage>
    {
        public bool Equals(MCMessage x, MCMessage y)
        {
            return x?.Id == y?.Id; }

        public int GetHashCode(MCMessage obj)
        {
            return obj.Id == null ? 0 : obj.Id.GetHashCode(); 
        }
    }
}
