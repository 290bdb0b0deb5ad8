using Spine.Unity;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A hero asset: the fighter it spawns, its menu skeleton and icons. The asset name is the save
    /// key and builds the localization key.
    /// </summary>
    [CreateAssetMenu(fileName = "HeroData", menuName = "Data/HeroData")]
    public class HeroData : ScriptableObject
    {
        [SerializeField] private PersonData _person;
        [SerializeField] private SkeletonDataAsset _skeleton;
        [SerializeField] private Sprite _iconOpen;
        [SerializeField] private Sprite _iconClose;

        public PersonData Person => _person;
        public SkeletonDataAsset Skeleton => _skeleton;
        public Sprite IconOpen => _iconOpen;
        public Sprite IconClose => _iconClose;
        public string NameKey => "Hero/" + name + "/Name";
    }
}
