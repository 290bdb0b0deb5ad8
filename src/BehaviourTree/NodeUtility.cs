/*
 * Picks a random index with chance proportional to each weight; one overload takes plain floats,
 * the other reads each FloatVar's Value.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    public class NodeUtility
    {
        public static int GetRandomIndexFor(FloatVar[] weights)
        {
            float sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += weights[i].Value;
            }

            // shot lies in [0, sum]; walking back from the end and subtracting weights finds the
            // slot that contains it. For weights {1, 3} and shot 2.5, sum drops from 4 to 1 at i =
            // 1, 2.5 ≥ 1, so 1 is returned; shot 0.5 reaches i = 0 and returns 0.
            float shot = Random.Range(0, sum);
            for (int i = weights.Length - 1; i >= 0; i--)
            {
                sum -= weights[i].Value;
                if (shot >= sum)
                {
                    return i;
                }
            }

            // An empty array leaves sum at 0 and skips the loop, so -1 is returned.
            return -1;
        }

        public static int GetRandomIndexFor(float[] weights)
        {
            float sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += weights[i];
            }

            float shot = Random.Range(0, sum);
            for (int i = weights.Length - 1; i >= 0; i--)
            {
                sum -= weights[i];
                if (shot >= sum)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
