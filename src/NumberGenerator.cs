/*
 * Makes the numbers for each wave of targets from a packed level code and the wheel's current
 * number. Generate splits the code into fields, then sends single-target waves to
 * GenerateTargetNumber and all others to GenerateTargetMultipleNumber. Both return a TargetInfo
 * holding the target values, a reference value and a side flag. Static fields keep the previous
 * level and player number, so a repeat call on the same level can avoid the same player number
 * twice in a row. Unity's integer Random.Range is used throughout, and its upper bound is
 * exclusive.
 */
using UnityEngine;

public class NumberGenerator : MonoBehaviour {
    public const int OPERATOR_PLUS = 1;
    public const int OPERATOR_MINUS = 2;
    public const int OPERATOR_MULTIPLY = 4;
    public const int OPERATOR_ALL = 7;

    public const int REF_LEFT = 0;
    public const int REF_ALL = 1;

    /// <summary>
    /// Result of one generation: the target values, a paired reference number (the delta or
    /// multiplier in the multi-target path), and side 0 or 1.
    /// </summary>
    public struct TargetInfo
    {
        public int[] targets;
        public int reference;
        public int side;
    }

    /// <summary>
    /// Compared with CurrentLevel.current on each Generate call to tell a repeat on the same level
    /// from a new level.
    /// </summary>
    public static Level lastLevelNum;
    public static bool isRegenerate = false;
    public static int lastPlayerNum = 0;

    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static TargetInfo Generate(int code, int currentNum)
    {
        isRegenerate = false;

        if (lastLevelNum == CurrentLevel.current)
            isRegenerate = true;
        lastLevelNum = CurrentLevel.current;

        // Code nibbles, from high to low, are meteor count, operator mask, target-limit flag,
        // reference mode and reference-limit flag. Example: 0x13000 gives one meteor, plus and
        // minus, limit 10, REF_LEFT and range 0. A nonzero limit nibble means no limit (-1).
        var meteorNum = (code & 0x000F0000) >> 16;
        var operatorCode = (code & 0x0000F000) >> 12;
        var targetLimitCode = (code & 0x00000F00) >> 8;
        int targetLimit;
        if (targetLimitCode == 0)
            targetLimit = 10;
        else
            targetLimit = -1;
        var refCode = (code & 0x000000F0) >> 4;
        var refLimitCode = (code & 0x0000000F);
        int refLimit;
        if (refLimitCode == 0)
            refLimit = 0;
        else
            refLimit = -1;

        if (meteorNum == 1)
        {
            // With range 0 the player number is the wheel number itself, so the repeat-avoidance
            // step must not move it.
            if (refLimit == 0)
            {
                isRegenerate = false;
            }
            return GenerateTargetNumber(currentNum, refLimit, targetLimit, operatorCode, refCode);
        }
        else
            return GenerateTargetMultipleNumber(meteorNum, currentNum, refLimit, targetLimit, operatorCode);
    }

    public static TargetInfo GenerateTargetMultipleNumber(int meteorNum, int currentNum, int range, int targetLimit, int operatorCode)
    {
        int reference;
        int multiplier;
        int side;
        int[] targets;

        // Range 0 builds two targets around the current number regardless of meteorNum. One target
        // is the sum reference + delta and the other is the gap between them; delta is returned as
        // info.reference.
        if (range == 0)
        {
            reference = currentNum;
            targets = new int[2];

            // The max is exclusive: reference 4 with limit 10 gives delta 1..6, with no limit 1..9.
            int delta = Random.Range(1, targetLimit < 0 ? 10 : Mathf.Min(10, targetLimit - reference + 1));
            // A delta equal to the reference would make the gap zero, so it is moved by one. It
            // moves down only when it already equals targetLimit - reference.
            if (delta == reference)
                if (delta == (targetLimit - reference))
                    delta--;
                else
                    delta++;
            multiplier = delta;

            // Side records which value is larger. It is 1 when delta is below the current number
            // (targets reference - delta and reference + delta) and 0 otherwise (delta - reference
            // and the sum). Example: current 4 with delta 2 gives side 1 and targets 2 and 6 in
            // random order.
            if (delta < reference)
            {
                side = 1;
                if (Random.Range(0, 2) == 0)
                {
                    targets[0] = reference - delta;
                    targets[1] = reference + delta;
                }
                else
                {
                    targets[0] = reference + delta;
                    targets[1] = reference - delta;
                }
            }
            else
            {
                side = 0;
                if (Random.Range(0, 2) == 0)
                {
                    targets[0] = delta - reference;
                    targets[1] = reference + delta;
                }
                else
                {
                    targets[0] = reference + delta;
                    targets[1] = delta - reference;
                }
            }
        }
        else
        {
            // Pool path: candidate values are gathered into a pool without duplicates, and
            // meteorNum of them are drawn without replacement.
            targets = new int[meteorNum];

            if (targetLimit >= 0)
            {
                if (operatorCode == OPERATOR_MULTIPLY)
                {
                    // Multiply-only with a limit: the multiplier runs from 1 up to the integer
                    // square root of the limit, capped at 9. Limit 10 gives 1..3, and multiplier 3
                    // gives the pool 3, 6, 9, all below the limit.
                    multiplier = Random.Range(1, Mathf.Min(10, (int) Mathf.Sqrt(targetLimit) + 1));
                    side = Random.Range(0, 2);
                    System.Collections.Generic.List<int> pool = new System.Collections.Generic.List<int>();

                    for (int i = 1; i < targetLimit; ++i)
                    {
                        if (i * multiplier < targetLimit)
                        {
                            pool.Add(i * multiplier);
                        }
                        else
                            break;
                    }

                    for (int i = 0; i < meteorNum; ++i)
                    {
                        if (pool.Count > 0)
                        {
                            int idx = Random.Range(0, pool.Count);
                            targets[i] = pool[idx];
                            pool.RemoveAt(idx);
                        }
                        else
                        {
                            // Once the pool is empty, each remaining meteor copies a random
                            // earlier target, so duplicates appear only when there are more
                            // meteors than candidates.
                            targets[i] = targets[Random.Range(0, i)];
                        }
                    }
                }
                else
                {
                    multiplier = Random.Range(1, 10);
                    // Multipliers 6..9 use side 0, where the minus candidate is multiplier - i;
                    // multipliers 1..5 use side 1, where it is i - multiplier.
                    if (multiplier > 5)
                        side = 0;
                    else
                        side = 1;

                    System.Collections.Generic.List<int> pool = new System.Collections.Generic.List<int>();

                    // Each i from 1 to 9 adds one candidate for every operator bit in the mask,
                    // kept only when it lies strictly between 0 and the limit. Example: multiplier
                    // 7 with plus only and limit 10 gives the pool 8, 9.
                    for (int i = 1; i < 10; ++i)
                    {
                        if ((operatorCode & OPERATOR_MINUS) > 0)
                        {
                            int n;
                            if (side == 0)
                                n = multiplier - i;
                            else
                                n = i - multiplier;

                            if (n > 0 && n < targetLimit && !pool.Contains(n))
                                pool.Add(n);
                        }

                        if ((operatorCode & OPERATOR_PLUS) > 0)
                        {
                            int n;
                            n = multiplier + i;
                            if (n > 0 && n < targetLimit && !pool.Contains(n))
                                pool.Add(n);
                        }

                        if ((operatorCode & OPERATOR_MULTIPLY) > 0)
                        {
                            int n;
                            n = multiplier * i;
                            if (n > 0 && n < targetLimit && !pool.Contains(n))
                                pool.Add(n);
                        }
                    }
                    for (int i = 0; i < meteorNum; ++i)
                    {
                        if (pool.Count > 0)
                        {
                            int idx = Random.Range(0, pool.Count);
                            targets[i] = pool[idx];
                            pool.RemoveAt(idx);
                        }
                        else
                        {
                            targets[i] = targets[Random.Range(0, i)];
                        }
                    }
                }
            }
            else
            {
                // Without a limit the same pool is built with only the positive check, so sums up
                // to 18 and products up to 81 can appear.
                multiplier = Random.Range(1, 10);
                if (multiplier > 5)
                    side = 0;
                else
                    side = 1;

                System.Collections.Generic.List<int> pool = new System.Collections.Generic.List<int>();

                for (int i = 1; i < 10; ++i)
                {
                    if ((operatorCode & OPERATOR_MINUS) > 0)
                    {
                        int n;
                        if (side == 0)
                            n = multiplier - i;
                        else
                            n = i - multiplier;

                        if (n > 0 && !pool.Contains(n))
                            pool.Add(n);
                    }

                    if ((operatorCode & OPERATOR_PLUS) > 0)
                    {
                        int n;
                        n = multiplier + i;
                        if (n > 0 && !pool.Contains(n))
                            pool.Add(n);
                    }

                    if ((operatorCode & OPERATOR_MULTIPLY) > 0)
                    {
                        int n;
                        n = multiplier * i;
                        if (n > 0 && !pool.Contains(n))
                            pool.Add(n);
                    }
                }
                for (int i = 0; i < meteorNum; ++i)
                {
                    if (pool.Count > 0)
                    {
                        int idx = Random.Range(0, pool.Count);
                        targets[i] = pool[idx];
                        pool.RemoveAt(idx);
                    }
                    else
                    {
                        targets[i] = targets[Random.Range(0, i)];
                    }
                }
            }
        }

        TargetInfo info;
        info.targets = targets;
        // In the pool path reference carries the multiplier used to build the candidates.
        info.reference = multiplier;
        info.side = side;
        return info;
    }

    public static TargetInfo GenerateTargetNumber(int currentNumber, int range, int targetLimit, int operatorCode, int refCode)
    {
        int playerNum;
        // Reached from Generate only with range 0, which makes the offset 0, so the player number
        // is currentNumber wrapped into 1..9.
        if (range >= 0)
        {
            playerNum = GetNextNum(currentNumber, Random.Range(-range, range + 1));
            if (isRegenerate && playerNum == lastPlayerNum)
            {
                if (playerNum == range)
                    playerNum--;
                else
                    playerNum++;
            }
        }
        else if (operatorCode == OPERATOR_MINUS && refCode == REF_LEFT)
        {
            // Minus with the reference on the left needs a larger reference within 1..9, so the
            // player number is drawn from 1..8.
            playerNum = Random.Range(1, 9);
            // On a repeat call for the same level, a number equal to the last one is moved by one,
            // and moves down only at the top of the range.
            if (isRegenerate && playerNum == lastPlayerNum)
            {
                if (playerNum == 8)
                    playerNum--;
                else
                    playerNum++;
            }
        }
        else
        {
            playerNum = Random.Range(1, 10);
            if (isRegenerate && playerNum == lastPlayerNum)
            {
                if (playerNum == 9)
                    playerNum--;
                else
                    playerNum++;
            }
        }
        // Stored before any change so the next call on the same level can compare against it.
        lastPlayerNum = playerNum;
        // Remove minus if only left
        if (playerNum == 9 && refCode == REF_LEFT)
            operatorCode &= ~OPERATOR_MINUS;

        // Decide to use which operator
        var signOperator = DecideOperator(operatorCode);

        int reference=0;
        int operand=0;
        int side = 0;

        // Target limit
        if (targetLimit >= 0)
        {
            // With a limit, each operand stays at or below targetLimit. Example: with limit 10 and
            // player 6, plus picks reference 1..4 and operand 7..10. With player 3, multiply picks
            // reference 1..3 and operand 3..9.
            switch (signOperator)
            {
                case OPERATOR_PLUS:
                    reference = Random.Range(1, Mathf.Min(10, targetLimit - playerNum + 1));
                    operand = reference + playerNum;
                    // REF_LEFT fixes side 0; any other reference mode picks side 0 or 1 at random.
                    if (refCode == REF_LEFT)
                        side = 0;
                    else
                        side = Random.Range(0, 2);
                    break;

                case OPERATOR_MULTIPLY:
                    reference = Random.Range(1, Mathf.Min(10, targetLimit / playerNum + 1));
                    operand = reference * playerNum;
                    if (refCode == REF_LEFT)
                        side = 0;
                    else
                        side = Random.Range(0, 2);
                    break;

                case OPERATOR_MINUS:
                    if (refCode == REF_LEFT)
                    {
                        side = 0;
                        // The reference is drawn above the player number, so the operand reference
                        // - playerNum is positive and at most the limit. The cap keeps the
                        // reference at most 9.
                        reference = Random.Range(playerNum + 1, Mathf.Min(playerNum + targetLimit + 1, 10));
						Debug.Log("!!!!!!!!!!! " + playerNum);
                        operand = reference - playerNum;
                    }
                    else
                    {
                        // Otherwise the reference may fall on either side of the player number
                        // within the limit. A tie is bumped away because it would give operand 0.
                        var minRef = Mathf.Max(playerNum - targetLimit, 1);
                        var maxRef = Mathf.Min(playerNum + targetLimit + 1, 10);
                        reference = Random.Range(minRef, maxRef);
                        if (reference == playerNum)
                            if (reference == 9)
                                reference--;
                            else
                                reference++;
                        operand = reference - playerNum;
                        side = 0;
                        // A negative difference is stored as its magnitude with side 1. Example:
                        // player 7 and reference 3 give operand 4 with side 1.
                        if (operand < 0)
                        {
                            operand = -operand;
                            side = 1;
                        }
                    }
                    break;
            }
        }
        // No target limit
        else
        {
            // No limit: the same rules apply, with the reference drawn from 1..9, or from above
            // the player number for REF_LEFT minus. A plus operand can reach 18 and a product 81.
            switch (signOperator)
            {
                case OPERATOR_PLUS:
                    reference = Random.Range(1, 10);
                    operand = reference + playerNum;
                    if (refCode == REF_LEFT)
                        side = 0;
                    else
                        side = Random.Range(0, 2);
                    break;

                case OPERATOR_MULTIPLY:
                    reference = Random.Range(1, 10);
                    operand = reference * playerNum;
                    if (refCode == REF_LEFT)
                        side = 0;
                    else
                        side = Random.Range(0, 2);
                    break;

                case OPERATOR_MINUS:
                    if (refCode == REF_LEFT)
                    {
                        side = 0;
                        reference = Random.Range(playerNum + 1, 10);
                        operand = reference - playerNum;
                    }
                    else
                    {
                        reference = Random.Range(1, 10);
                        if (reference == playerNum)
                            if (reference == 9)
                                reference--;
                            else
                                reference++;
                        operand = reference - playerNum;
                        side = 0;
                        if (operand < 0)
                        {
                            operand = -operand;
                            side = 1;
                        }
                    }
                    break;
            }
        }

        TargetInfo info;
        // One target only: the operand.
        info.targets = new int[]{operand};
        info.reference = reference;
        info.side = side;
        return info;
    }

    static int DecideOperator(int code)
    {
        // Mask 0 falls back to 0x05, plus and multiply. This happens when minus was the only
        // operator and was removed for player 9. Only the three low bits are read, and each set
        // bit has an equal chance.
        if (code == 0)
            code = 0x05;

        System.Collections.Generic.List<int> avaliableOps = new System.Collections.Generic.List<int>();

        if ((code & 0x01) != 0)
            avaliableOps.Add(OPERATOR_PLUS);
        if ((code & 0x02) != 0)
            avaliableOps.Add(OPERATOR_MINUS);
        if ((code & 0x04) != 0)
            avaliableOps.Add(OPERATOR_MULTIPLY);

        return avaliableOps[Random.Range(0, avaliableOps.Count)];
    }

    static int GetNextNum(int num, int delta)
    {
        // Wraps into 1..9 in steps of 9. Example: 11 gives 2, 0 gives 9, -1 gives 8.
        num += delta;
        while (num > 9)
            num -= 9;
        while (num < 1)
            num += 9;
        return num;
    }
}
