// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime: resumes a coroutine after unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime
    {
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }
    }
}
