/*
 * Serializable list of game modes, with SelectGameMode as the zero default.
 */
using System;

[Serializable]
public enum GameMode
{
    SelectGameMode,
    WizardRumble,
    Normal2,
    Roulette,
    Dodgeball,
    Bumbercar,
    DevMode,
    PressurePlateDisco,
    OneOfEach,
    Chaos,
    DefendTheEye,
    Tutorial
}
