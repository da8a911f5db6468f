/*
 * Serializable record of player state: a version number, name, coin and ticket counts, an ads
 * flag, per-map and per-car arrays, and a settings dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameData
{
    public int dataVersion;
    public string playerName;
    public int playerCoin;
    public int playerTicket;
    public bool adsHide;
    public bool[] mapAvaiable;
    public int[] mapBestScore;
    public bool[] carAvaiable;
    public Dictionary<string, bool> settings;
}
