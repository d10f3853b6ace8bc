using cn.bmob.io;

/// <summary>
/// App-wide switches and the shop address. The initial values are the defaults; the shipped
/// config file overrides them.
/// </summary>
public class GlobalConfig
{
    // 0 hides the parent centre button, the report and the share prompts.
    public BmobInt parentCenter = 1;
    // 0 hides the activation panel.
    public BmobInt activatar = 1;
    // 0 is audit mode: the listening corner is hidden.
    public BmobInt moerduo = 1;
    // 1 shows the unlock-all input and lifts the learn-in-order rule.
    public BmobInt debugMode = 0;
    // 0 hides the hint to download or print the cards.
    public BmobInt downlaodCardNotify = 1;
    public string shopLink = "https://shop.example";
}
