/*
 * Holds the fixed set of chat emoticons: each Emoji pairs a bracketed text token such as "[aini]"
 * with a tip and an image URL, plus a display size and margin. EmojiManage is a lazily built
 * singleton whose private constructor registers every emoticon once. Each emoticon goes into a
 * dictionary keyed by token for lookup and into a list that keeps registration order. AddEmoji
 * fills both collections together, and the instance is complete before Instance returns it.
 * SelectionEmojiChangedEventArgs carries one chosen Emoji in an event.
 */
using System;
using System.Collections.Generic;

namespace MailChat
{
    public class SelectionEmojiChangedEventArgs:EventArgs
    {
        /// <summary>
        /// Null until whoever raises or handles the event sets it; nothing here assigns it.
        /// </summary>
        private Emoji mEmoji;
        
        public Emoji Emoji
        {
            get { return mEmoji; }
            set { mEmoji = value; }
        }
    }

    public class Emoji
    {
        /// <summary>
        /// Set only through the constructor and never changed afterwards, so a token stored as a
        /// dictionary key keeps matching its Emoji's Text.
        /// </summary>
        private string mText = string.Empty;
        public string Text
        {
            get { return mText; }
        }

        private string mTip = string.Empty;
        public string Tip
        {
            get { return mTip; }
            set { mTip = value; }
        }

        private string mImageUrl = string.Empty;
        public string ImageUrl
        {
            get { return mImageUrl; }
            set { mImageUrl = value; }
        }
        
        /// <summary>
        /// Width and Height start at 18 each unless a caller overrides them.
        /// </summary>
        private int mWidth = 18;
        public int Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        private int mHeight = 18;
        public int Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        /// <summary>
        /// A default Thickness is zero on every side.
        /// </summary>
        private System.Windows.Thickness mMargin = new System.Windows.Thickness();
        public System.Windows.Thickness Margin
        {
            get { return mMargin; }
            set { mMargin = value; }
        }

        public Emoji(string strText, string strTip, string strImageUrl)
        {
            mText = strText;
            mTip = strTip;
            mImageUrl = strImageUrl;
        }

        /// <summary>
        /// 表情的说明（同 Tip）
        /// </summary>
        public string Alt
        {
            get { return mTip; }
        }

        /// <summary>
        /// Returns the token, so converting an Emoji to a string yields text like "[aini]" instead
        /// of the type name.
        /// </summary>
        public override string ToString()
        {
            return mText;
        }
    }

    public class EmojiManage
    {
        /// <summary>
        /// Keys use the default string comparer, which is case-sensitive, so "[AINI]" finds no
        /// entry where "[aini]" does.
        /// </summary>
        private Dictionary<string, Emoji> mTextToImageSource = new Dictionary<string, Emoji>();
        /// <summary>
        /// 表情图片对应文本，通过文本作为Key，检索快速
        /// </summary>
        public Dictionary<string, Emoji> TextToImageSource
        {
            get { return mTextToImageSource; }
            // Assigning a new dictionary leaves mEmojis as it was, so the two collections can then
            // differ.
            set { mTextToImageSource = value; }
        }

        private List<Emoji> mEmojis = new List<Emoji>();
        public List<Emoji> Emojis
        {
            get { return mEmojis; }
            // EmojiSources reads this same field, so a list assigned here is what both properties
            // return.
            set { mEmojis = value; }
        }

        /// <summary>
        /// 表情（同 Emojis）
        /// </summary>
        public List<Emoji> EmojiSources
        {
            get { return mEmojis; }
        }

        private EmojiManage() { InitEmoji(); }

        private static EmojiManage mInstance = null;
        private static object mInstanceLockObject = new object();
        /// <summary>
        /// The outer null test skips the lock once the instance exists; the inner test stops a
        /// thread that waited on the lock from building a second instance.
        /// </summary>
        public static EmojiManage Instance
        {
            get 
            {
                if (null == mInstance)
                {
                    lock(mInstanceLockObject)
                    {
                        if (null == mInstance)
                        {
                            mInstance = new EmojiManage();
                        }
                    }
                }

                return mInstance;
            }
        }

        private void InitEmoji()
        {
            this.InitCommonEmoji();
        }

        /// <summary>
        /// The order of these calls is the order of the Emojis list; each of the 42 entries has a
        /// distinct token.
        /// </summary>
        private void InitCommonEmoji()
        {
            this.AddEmoji("[touxiang]", "Images/emoji_touxiang.png");
            this.AddEmoji("[guzhang]", "Images/emoji_guzhang.png");
            this.AddEmoji("[daiku]", "Images/emoji_daiku.png");
            this.AddEmoji("[zhuheng]", "Images/emoji_zhuheng.png");
            this.AddEmoji("[xinsui]", "Images/emoji_xinsui.png");
            this.AddEmoji("[gongxi]", "Images/emoji_gongxi.png");
            this.AddEmoji("[weiqu]", "Images/emoji_weiqu.png");
            this.AddEmoji("[akeng]", "Images/emoji_akeng.png");
            this.AddEmoji("[xingfu]", "Images/emoji_xingfu.png");
            this.AddEmoji("[aini]", "Images/emoji_aini.png");
            this.AddEmoji("[buhaoyisi]", "Images/emoji_buhaoyisi.png");
            this.AddEmoji("[alalaa]", "Images/emoji_alalaa.png");
            this.AddEmoji("[jingya]", "Images/emoji_jingya.png");
            this.AddEmoji("[zhuomeng]", "Images/emoji_zhuomeng.png");
            this.AddEmoji("[shenshen]", "Images/emoji_shenshen.png");
            this.AddEmoji("[guoran]", "Images/emoji_guoran.png");
            this.AddEmoji("[sinan]", "Images/emoji_sinan.png");
            this.AddEmoji("[caihen]", "Images/emoji_caihen.png");
            this.AddEmoji("[bizui]", "Images/emoji_bizui.png");
            this.AddEmoji("[feiwen]", "Images/emoji_feiwen.png");
            this.AddEmoji("[anye]", "Images/emoji_anye.png");
            this.AddEmoji("[lichi]", "Images/emoji_lichi.png");
            this.AddEmoji("[shengbing]", "Images/emoji_shengbing.png");
            this.AddEmoji("[landaobuchi]", "Images/emoji_landaobuchi.png");
            this.AddEmoji("[baobao]", "Images/emoji_baobao.png");
            this.AddEmoji("[xione]", "Images/emoji_xione.png");
            this.AddEmoji("[ningmeng]", "Images/emoji_ningmeng.png");
            this.AddEmoji("[maidelin]", "Images/emoji_maidelin.png");
            this.AddEmoji("[shuijiao]", "Images/emoji_shuijiao.png");
            this.AddEmoji("[xingxing]", "Images/emoji_xingxing.png");
            this.AddEmoji("[huaxin]", "Images/emoji_huaxin.png");
            this.AddEmoji("[mingxing]", "Images/emoji_mingxing.png");
            this.AddEmoji("[hexie]", "Images/emoji_hexie.png");
            this.AddEmoji("[xihuan]", "Images/emoji_xihuan.png");
            this.AddEmoji("[shiai]", "Images/emoji_shiai.png");
            this.AddEmoji("[huojian]", "Images/emoji_huojian.png");
            this.AddEmoji("[windows7]", "Images/emoji_windows7.png");
            this.AddEmoji("[linux]", "Images/emoji_linux.png");
            this.AddEmoji("[apple]", "Images/emoji_apple.png");
            this.AddEmoji("[tuzi]", "Images/emoji_tuzi.png");
            this.AddEmoji("[qie3]", "Images/emoji_qie3.png");
            this.AddEmoji("[hudie]", "Images/emoji_hudie.png");
        }

        private void AddEmoji(string strText, string strFileName)
        {
            // The file name doubles as the tip, and the image URL prefixes it:
            // "Images/emoji_aini.png" becomes "MailChat;component/Images/emoji_aini.png".
            Emoji emoji = new Emoji(strText, strFileName, "MailChat;component/" + strFileName);
            // Dictionary.Add throws on a token that is already present, before the list add runs.
            // That would abort construction, so Instance would throw and stay unset.
            mTextToImageSource.Add(strText, emoji);
            mEmojis.Add(emoji);
        }
    }
}
