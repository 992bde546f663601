/*
 * Chooses between two quality levels: Init reads the saved option_quality setting, which defaults
 * to 1, treats 0 as Low and any other value as High, and ChangeQuality passes the mode's number
 * (Low 0, High 1) to QualitySettings as the level index.
 */
using UnityEngine;

public class QualityManager : SingletonAsComponent<QualityManager>
{
    public static QualityManager Instance
    {
        get
        {
            return (QualityManager)SingletonAsComponent<QualityManager>._Instance;
        }
    }

    public enum QualityMode
    {
        Low = 0,
        High = 1,
    }

    public QualityMode CurrentMode = QualityMode.Low;

    public void Init()
    {
        if (PlayerPrefs.GetInt("option_quality", 1) == (int)QualityMode.Low)
        {
            CurrentMode = QualityMode.Low;
        }
        else
        {
            CurrentMode = QualityMode.High;
        }

        ChangeQuality(CurrentMode);
    }

    public void ChangeQuality(QualityMode mode)
    {
        CurrentMode = mode;
        QualitySettings.SetQualityLevel((int)CurrentMode);
    }
}
