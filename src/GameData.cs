/*
 * Holds the ad timewarp settings in one asset that is loaded lazily from Resources under the name
 * GameData.
 */
using UnityEngine;

[CreateAssetMenu(fileName="GameData", menuName="Data/Game data")]
public class GameData : ScriptableObject {

    private static GameData m_Inst;
    public IncrementalAmount minimumGenerationForAdTimewarp;
    public double maxTimeBetweenAdTimewarp = 0.5d;
    public double firstTimeAdTimewarp = 1.0d;

    public static GameData Inst {
        get {
            // The loaded asset is cached, but a missing asset leaves this null, so the next access
            // retries.
            if(m_Inst == null) {
                m_Inst = Resources.Load<GameData>("GameData");
            }
            return m_Inst;
        }
    }

}
