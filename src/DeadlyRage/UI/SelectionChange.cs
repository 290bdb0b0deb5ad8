/*
 * A serializable UnityEvent carrying one int, so listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

namespace TorvaRio.DeadlyRage.UI
{ 
    [System.Serializable]
    public class SelectionChange : UnityEvent<int> {
    }
}
