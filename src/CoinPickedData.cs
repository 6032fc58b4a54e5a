/*
 * Pairs a picked-up coin amount with the transform it dropped from, as queued by CoinPickedWindow.
 */
using UnityEngine;

public class CoinPickedData
{
    public int coinCount;
    public Transform dropTrans;

    public CoinPickedData(int count, Transform dropTrans)
    {
        coinCount = count;
        this.dropTrans = dropTrans;
    }
}
