/*
 * ScriptableObject asset, created from the Game/Settings menu, that holds three booster drop
 * chances shown as 0–100 sliders and a customer count, all exposed read-only.
 */
using System;
using Framework;
using Game.Services;
using UnityEngine;

[CreateAssetMenu(fileName = "BoostersChanceSettings", menuName = "Game/Settings/Chance Boosters Drop")]
public sealed class DropChanceBoosters : ScriptableObject
{
    [Range(0f, 100f)]
    [SerializeField]
    private float chanceBooster1;

    [Range(0f, 100f)]
    [SerializeField]
    private float chanceBooster2;

    [Range(0f, 100f)]
    [SerializeField]
    private float chanceBooster3;

    /// <summary>
    /// Число нормальных покупателей до появления бустеров 
    /// </summary>
    [SerializeField]
    private int normalCustomer;


    public float ChanceBooster1
    {
        get { return chanceBooster1; }
    }

    public float ChanceBooster2
    {
        get { return chanceBooster2; }
    }

    public float ChanceBooster3
    {
        get { return chanceBooster3; }
    }

    public int NumberOfNormalCustomer
    {
        get { return normalCustomer; }
    }

    /// <summary>
    /// Overwrites all four values at once. The Range attributes only constrain the inspector, so
    /// values passed here are stored as given.
    /// </summary>
    public void SetDropChanceBoosters(float _chance1, float _chance2, float _chance3, int _normalNumber)
    {
        chanceBooster1 = _chance1;
        chanceBooster2 = _chance2;
        chanceBooster3 = _chance3;
        normalCustomer = _normalNumber;
    }
}
