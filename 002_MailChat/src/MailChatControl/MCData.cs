/*
 * Keeps one registry, shared by the whole process, that maps a numeric id to an MCData object, so
 * code holding only the id can reach the object through FromId. An object is registered as a side
 * effect of assigning its Id, and NewId is a plain value stored beside it.
 */
using System.Collections.Generic;

namespace MailChatControl
{
    public class MCData : NotifyPropertyClass
    {
        static Dictionary<long, MCData> mIdToData = new Dictionary<long, MCData>();

        long mId;
        string mNewId;

        public long Id
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
                lock (mIdToData)
                {
                    // The indexer assignment overwrites, so when two objects take the same id the
                    // later one wins. Changing Id adds the new key, but the old key stays mapped
                    // to this object.
                    mIdToData[value] = this;
                }
            }
        }

        public string NewId
        {
            get
            {
                return mNewId;
            }

            set
            {
                mNewId = value;
            }
        }

        public MCData()
        {
           
        }

        static public MCData FromId(long strId)
        {
            MCData spValue;
            // Returns null when no object has been given this id.
            if (mIdToData.TryGetValue(strId, out spValue))
                return spValue;
            return null;
        }
    
        protected override void Dispose(bool disposing)
        {
            
        }
    }
}
