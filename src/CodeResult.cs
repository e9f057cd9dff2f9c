/*
 * Parses a JSON reward of diamonds and prestige, and Apply adds them to the current save and saves
 * it.
 */
using SimpleJSON;
using UnityEngine;

public class CodeResult {
    public int Diamonds;
    public int Prestige;

    public CodeResult(string jsontext) {
        var data = JSON.Parse(jsontext);

        // Unparseable text leaves both amounts at zero, so Apply adds nothing but still saves.
        if(data == null) {
            Debug.Log("Empty code");
            return;
        }

        Diamonds = data["diamonds"].AsInt;
        Prestige = data["prestige"].AsInt;
    }

    public void Apply() {
        SaveManager.Current.HardCurrency += Diamonds;
        SaveManager.Current.IncrementalState.PrestigePoints += Prestige;

        SaveManager.Save(true);
    }
}
