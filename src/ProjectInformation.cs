/*
 * Stores a launch counter and a difficulty rate in PlayerPrefs behind a lazily created singleton
 * component. Awake loads or seeds the counter, and OnDestroy saves any buffered item rate as the
 * difficulty before flushing PlayerPrefs to disk.
 */
using UnityEngine;
using OBTAVEL;

public class ProjectInformation : MonoBehaviour {
    private static ProjectInformation instance;
    public static readonly string COUNTOFOPENGAME = "countOfOpenGame";
    public static readonly string GAMEDIFFICULT = "gameDifficult";

    private int countOfOpenGame;

    #region Singleton
    public ProjectInformation() { }
    /// <summary>
    /// With no live instance, creates a GameObject named ProjectInformation and adds this
    /// component; that component's Awake also assigns instance.
    /// </summary>
    public static ProjectInformation Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject();
                go.name = "ProjectInformation";
                instance = go.AddComponent<ProjectInformation>();
            }
            return instance;
        }
    }
    #endregion

    public void Awake() {
        instance = this;

        // On first launch the counter starts at 1 and is written at once, so later launches read
        // it back.
        if (!PlayerPrefs.HasKey(COUNTOFOPENGAME)) {
            countOfOpenGame = 1;
            PlayerPrefs.SetInt(COUNTOFOPENGAME, countOfOpenGame);
        } else
            countOfOpenGame = PlayerPrefs.GetInt(COUNTOFOPENGAME) ;
    }

    public int GetCountOfOpenGame() {
        return countOfOpenGame;
    }

    public void SaveCountOfOpenGame() {
        countOfOpenGame++;
        PlayerPrefs.SetInt(COUNTOFOPENGAME, countOfOpenGame);
    }

    public float GetGameDifficult() {
        // Returns -1 when no difficulty has been saved yet.
        return PlayerPrefs.GetFloat(GAMEDIFFICULT, -1);
    }

    public void SaveGameDifficult(float itemRate) {
        PlayerPrefs.SetFloat(GAMEDIFFICULT, itemRate);
    }

    void OnDestroy() {
        // -1 means nothing was buffered and the stored value is kept.
        float itemRate = BufferManager.GetVar<float>(Vars.ItemRate, -1);
        if (itemRate != -1) { SaveGameDifficult(itemRate); }
        PlayerPrefs.Save();
    }
}
