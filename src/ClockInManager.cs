/*
 * A lazily created singleton holding the clock-in name list, which GameMain's login replaces as a
 * whole.
 */
using System.Collections.Generic;

public class ClockInManager
{
    static ClockInManager instance;
    public List<ClockInName> nameList = new List<ClockInName>();

    public static ClockInManager GetInstance()
    {
        return instance ??= new ClockInManager();
    }
}
