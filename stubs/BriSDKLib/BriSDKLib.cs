// Stand-in for the Bri USB phone box SDK: the box is a device and is not rebuilt. These are the functions that
// BriPhoneHandle calls; no device is ever present, so opening finds no channel and every channel call fails.
public static class BriSDKLib
{
    /// <summary>
    /// 设备事件（设备的窗口消息带来的数据）
    /// </summary>
    public struct TBriEvent_Data
    {
    }

    /// <summary>
    /// 打开设备，事件发往窗口 hWnd；返回打开的通道数，0 为没有设备
    /// </summary>
    public static int OpenDevice(nint hWnd)
    {
        return 0;
    }

    /// <summary>
    /// 关闭设备
    /// </summary>
    public static int CloseDevice()
    {
        return 1;
    }

    /// <summary>
    /// 在通道上拨号；大于 0 为成功，没有设备时失败
    /// </summary>
    public static int StartDial(short uChannelID, string strPhone)
    {
        return 0;
    }

    /// <summary>
    /// 停止通道上的拨号
    /// </summary>
    public static int StopDial(short uChannelID)
    {
        return 0;
    }
}
