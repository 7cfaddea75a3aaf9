using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Options for which audio channels get ducked.
/// </summary>
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckSFX,
    OnlyDuckMusic,
    DuckAll
};

public enum SoundPocketType
{
    Additive,
    Subtractive,
};

public enum TriggerSCN { SCN_SHOP, SCN_END}
