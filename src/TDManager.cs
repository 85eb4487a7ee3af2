using UnityEngine;

/// <summary>Whether the player has sold a normal egg, collected a gold egg and stolen an egg yet, kept in PlayerPrefs.</summary>
public class TDManager
{
    static TDManager instance;
    public int isParttakeNormalEgg = PlayerPrefs.GetInt("isParttakeNormalEgg");
    public int isParttakeGoldEgg = PlayerPrefs.GetInt("isParttakeGoldEgg");
    public int isParttakeStealEgg = PlayerPrefs.GetInt("isParttakeStealEgg");

    public static TDManager GetInstance()
    {
        return instance ??= new TDManager();
    }
}
