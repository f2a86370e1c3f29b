/*
 * Produces random booleans biased toward a desired chance while breaking long streaks and lopsided
 * runs. GetRand forces the minority value when the recent history is too skewed, then breaks runs
 * that are too long, and otherwise rolls Random.value. Every result goes into a circular history.
 */
using Enums;
using UnityEngine;

public class FRandom_Boolean
{
    int ratioWindow = 20;
    /// <summary>
    /// The setter ignores its value and just advances the raw index, and reading wraps it, so
    /// curWindowInd++ writes slots 0, 1, ... 19, 0 for a window of 20.
    /// </summary>
    int curWindowInd { get { return _curWindowInd % ratioWindowArr.Length; } set { _curWindowInd++; } }
    int _curWindowInd;

    //Tracks whether or not it can call it an X number of times
    int curCallsPos;
    int curCallsNeg;

    float desiredChance;

    int maxConsecutivePositive;
    int maxConsecutiveNegative;

    float maxNegativeRatio;
    float maxPositiveRatio;

    bool[] ratioWindowArr;

    float currentPositiveWindowRatio { get {
            float pos = 0;
            float neg = 0;
            foreach (bool val in ratioWindowArr)
            {
                if (val) pos++;
                else neg++;
            }

            return pos / (pos + neg);
        } }

    float currentNegativeWindowRatio
    {
        get
        {
            float pos = 0;
            float neg = 0;
            foreach (bool val in ratioWindowArr)
            {
                if (val) pos++;
                else neg++;
            }

            return neg / (pos + neg);
        }
    }

    public FRandom_Boolean(float desiredChance, int maxConsecutivePositive, int maxConsecutiveNegative, float maxNegativeRatio, 
        float maxPositiveRatio = 1f, int ratioWindow = 20)
    {
        this.desiredChance = desiredChance;

        this.maxConsecutivePositive = maxConsecutivePositive;
        this.maxConsecutiveNegative = maxConsecutiveNegative;

        this.maxNegativeRatio = maxNegativeRatio;
        this.maxPositiveRatio = maxPositiveRatio;

        this.ratioWindow = ratioWindow;

        ratioWindowArr = new bool[this.ratioWindow];
    }


    public bool GetRand()
    {
        // Ratio checks start only after more writes than the window size; before that, unwritten
        // slots still hold false. E.g. 15 falses out of 20 is 0.75, which forces true when
        // maxNegativeRatio is 0.7.
        if (_curWindowInd > ratioWindowArr.Length)
        {
            float currentPos = currentPositiveWindowRatio;
            float currentNeg = currentNegativeWindowRatio;

            if (currentNeg > maxNegativeRatio)
                return ReturnTrue();
            else if (currentPos > maxPositiveRatio)
                return ReturnFalse();
        }



        // A counter must exceed its limit, so a limit of 2 allows three equal results in a row
        // before the opposite is forced.
        if (curCallsPos > maxConsecutivePositive)
            return ReturnFalse();

        if (curCallsNeg > maxConsecutiveNegative)
            return ReturnTrue();

        float rand = Random.value;
        if (rand < desiredChance)
            return ReturnTrue();
        else return ReturnFalse();
    }

    bool ReturnTrue()
    {
        curCallsPos++;
        curCallsNeg = 0;
        ratioWindowArr[curWindowInd++] = true;
        return true;
    }
    bool ReturnFalse()
    {
        curCallsNeg++;
        curCallsPos = 0;
        ratioWindowArr[curWindowInd++] = false;
        return false;
    }
}
