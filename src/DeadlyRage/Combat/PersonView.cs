/*
 * Shows a person through a Spine skeleton. It mirrors the skeleton for facing, sets its playback
 * speed and adds an optional shadow sprite that follows a bone. It plays animations by logical
 * name. Names pass through runtime overrides added with AddAnimationName and then through the
 * person data's name table. Adding or removing an override also swaps any looping track already
 * playing the affected animation. Load must run before the other members.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public class PersonView : MonoBehaviour
    {
        [ShowInInspector, HideInPrefabAssets]
        private List<StringStringEntry> _animationNames;
        
        private PersonData _data;
        private SkeletonAnimation _skeletonComponent;

        /// <summary>
        /// Only the sign of the x scale changes: a scale of 1.5 becomes -1.5 for Left and stays 1.5
        /// for Right.
        /// </summary>
        public Direction Direction
        {
            set
            {
                var scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x) * (value == Direction.Left ? -1 : 1);
                transform.localScale = scale;
            }
        }

        public float TimeScale
        {
            set => _skeletonComponent.timeScale = value;
        }

        public void Load(Context context, PersonData data)
        {
            _data = data;
            _skeletonComponent = GetComponent<SkeletonAnimation>();
            _animationNames = new List<StringStringEntry>();

            CreateShadow();
        }

        private void CreateShadow()
        {
            // The shadow is a child sprite following "ShadowBone" when the skeleton has it,
            // otherwise the root bone. It scales with the bone but keeps its own z, which is then
            // offset by 0.1.
            if (_data.shadowTexture != null)
            {
                var shadowObject = new GameObject("Shadow");
                shadowObject.transform.SetParent(transform, false);

                var shadowRenderer = shadowObject.AddComponent<SpriteRenderer>();
                shadowRenderer.sprite = _data.shadowTexture;

                var shadowBoneFollower = shadowObject.AddComponent<BoneFollower>();
                if (_skeletonComponent.Skeleton.FindBone("ShadowBone") != null)
                {
                    shadowBoneFollower.boneName = "ShadowBone";
                }
                else
                {
                    shadowBoneFollower.boneName = "root";
                }
                shadowBoneFollower.followLocalScale = true;
                shadowBoneFollower.followZPosition = false;
                shadowObject.transform.localPosition += new Vector3(0, 0, 0.1f);

                shadowBoneFollower.SkeletonRenderer = _skeletonComponent;
            }
        }

        /// <summary>
        /// Two passes, each letting the last matching entry win: the runtime overrides first, then
        /// the data table applied to that result. If an override maps "idle" to "idle_rage" and the
        /// data maps "idle_rage" to "idle_rage_v2", asking for "idle" plays "idle_rage_v2".
        /// </summary>
        private string GetAnimationName(string animationName)
        {
            var result = animationName;
            
            for (int i = 0; i < _animationNames.Count; i++)
            {
                if (_animationNames[i].key == animationName)
                {
                    result = _animationNames[i].value;
                }
            }

            animationName = result;
            foreach (var entry in _data.animationNames)
            {
                if (entry.key == animationName)
                {
                    result = entry.value;
                }
            }

            return result;
        }

        public void AddAnimationName(string animationName, string replacementName)
        {
            var entry = new StringStringEntry();
            entry.key = animationName;
            entry.value = replacementName;
            _animationNames.Add(entry);

            // Looping tracks already playing the original name switch to the replacement right
            // away; non-looping ones finish unchanged.
            foreach (var track in _skeletonComponent.AnimationState.Tracks.Items)
            {
                if (track == null)
                {
                    continue;
                }

                if (track.Animation.Name == animationName && track.Loop)
                {
                    SetAnimation(replacementName, true, track.TrackIndex);
                }
            }
        }

        public void RemoveAnimationName(string animationName, string replacementName)
        {
            // Only the first entry matching both names is removed. Looping tracks playing the
            // replacement go back to the original name, which is mapped again, so an older
            // override for it still applies.
            for (int i = 0; i < _animationNames.Count; i++)
            {
                var entry = _animationNames[i];

                if (entry.key == animationName && entry.value == replacementName)
                {
                    _animationNames.RemoveAt(i);

                    foreach (var track in _skeletonComponent.AnimationState.Tracks.Items)
                    {
                        if (track == null)
                        {
                            continue;
                        }

                        if (track.Animation.Name == replacementName && track.Loop)
                        {
                            SetAnimation(animationName, true, track.TrackIndex);
                        }
                    }
                    
                    return;
                }
            }
        }

        /// <param name="animationName">: if animationName == null, just clear the track</param>
        public void SetAnimation(string animationName, bool loop = false, int track = 0)
        {
            if (animationName == null)
            {
                _skeletonComponent.AnimationState.SetEmptyAnimation(track, 0f);
                return;
            }

            animationName = GetAnimationName(animationName);

            _skeletonComponent.AnimationState.SetAnimation(track, animationName, loop);
            
            // On tracks above 0, a one-shot animation is followed by an empty animation so the
            // track clears after it ends.
            if (track != 0 && loop == false)
            {
                _skeletonComponent.AnimationState.AddEmptyAnimation(track, 0f, 0f);
            }
        }

        public void AddAnimation(string animationName, bool loop = true, int track = 0)
        {
            if (animationName == null)
            {
                return;
            }

            animationName = GetAnimationName(animationName);

            var trackEntry = _skeletonComponent.AnimationState.AddAnimation(track, animationName, loop, 0f);
            // Queued one-shots above track 0 end at the animation's duration instead.
            if (track != 0 && loop == false)
            {
                trackEntry.TrackEnd = trackEntry.Animation.Duration;
            }
        }

        public void AddAnimationObject(AnimationObject animationObject)
        {
            // An object with a slot name is bound to that skeleton slot, others get null. It is
            // then parented under the view, keeping its local transform.
            if (string.IsNullOrEmpty(animationObject.SlotName) == false)
            {
                var slotName = animationObject.SlotName;
                var slot = _skeletonComponent.Skeleton.FindSlot(slotName);
                animationObject.Init(slot);
            }
            else
            {
                animationObject.Init(null);
            }

            animationObject.transform.SetParent(transform, false);
        }

        public void SetMixSkin(string skinName)
        {
            _skeletonComponent.Skeleton.SetMixSkin(skinName);
        }

        public void Clean()
        {
            // Applies the current animation state with zero elapsed time.
            _skeletonComponent.Update(0);
        }
    }
}
