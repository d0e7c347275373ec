using System;

namespace Tools
{
    /// <summary>
    /// 剪贴板中的图片文件名
    /// </summary>
    [Serializable]
    public class PicFilenames
    {
        public string[] Filenames { get; set; }

        public PicFilenames(string[] arrFilenames)
        {
            Filenames = arrFilenames;
        }
    }
}
