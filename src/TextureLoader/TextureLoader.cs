/*
 * Loads monster textures by id, trying an in-memory cache first, then an asset bundle, then
 * Resources, and keeps recent results in a bounded list of slots. The static entry points all go
 * through a lazily created singleton component. Each successful load is stored as lastTexture and
 * re-added at the end of the cache list. When the list is full, the oldest slot at the front is
 * cleared and dropped. Preload only passes bundle names to BundleManager and leaves the cache
 * alone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

using TOS;

namespace ResourcesManager
{
    public class TextureLoader : MonoBehaviour
    {
        #region Singleton
        static TextureLoader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = TOS.Common.CreateObject<TextureLoader>("[ResourcesManager.TextureLoader]");
                    // _Init runs right after creation, so the cache size is set before the first
                    // load through any static method.
                    _instance._Init();
                }

                return _instance;
            }
        }

        private static TextureLoader _instance;
        #endregion

        public static void Preload(int monsterId)
        {
            BundleManager.Preload(_GetResourcesName(monsterId, true));
        }

        public static void Preload(List<int> monsterIds)
        {
            // Maps each id to its bundle name and preloads them as one list; an empty id list
            // becomes an empty name list.
            BundleManager.Preload(monsterIds.Select(monsterId => _GetResourcesName(monsterId, true)).ToList());
        }

        public static Texture2D Load(Monster monster)
        {
            return Load(monster.monsterId);
        }

        public static Texture2D Load(Card card)
        {
            return Load(card.monsterId);
        }

        public static Texture2D Load(int id)
        {
            return instance._Load(id);
        }

        public static void Reset()
        {
            instance._Reset();
        }

        public Texture2D lastTexture;

        public List<Slot> _cachedSlots = new List<Slot>();

        private void _Init()
        {
            // Low-end devices keep at most 15 textures, others 30.
            _cacheSize = Native.SystemInformation.IsLowEndDevice ? 15 : 30;
            _cachedSlots = new List<Slot>();
        }

        private void _Reset()
        {
            // Clearing each slot first unloads its texture instead of only dropping the reference.
            _cachedSlots.ForEach(slot => slot.Clear());
            _cachedSlots.Clear();
        }

        /// <summary>
        /// Holds only until _Init overwrites it, which happens as soon as the instance is created.
        /// </summary>
        private int _cacheSize = 10;

        /// <summary>
        /// A cache hit also goes through _AddToCache, which moves its slot to the end, so the front
        /// holds the least recently loaded id. If every source returns null, null is returned and
        /// lastTexture and the cache stay unchanged.
        /// </summary>
        public Texture2D _Load(int id)
        {
            Texture2D texture = _LoadFromCache(id);

            if (texture == null)
            {
                texture = _LoadFromBundle(id);
            }

            if (texture == null)
            {
                texture = _LoadFromResources(id);
            }

            if (texture != null)
            {
                lastTexture = texture;
                _AddToCache(id, texture);
            }

            return texture;
        }

        [Serializable]
        public class Slot
        {
            #region properties
            public UnityEngine.Texture2D texture { get { return _texture; } }
            public int monsterId { get { return _monsterId; } }
            #endregion

            public UnityEngine.Texture2D _texture;
            public int _monsterId;

            public Slot(int monsterId, UnityEngine.Texture2D texture)
            {
                _monsterId = monsterId;
                _texture = texture;
            }

            public void Clear()
            {
                try
                {
                    // Any exception from unloading is swallowed so the texture reference is still
                    // nulled below.
                    Resources.UnloadAsset(_texture);
                }
                catch (Exception)
                {
                }

                _texture = null;
            }
        }

        private static string _GetResourcesName(int monsterId, bool isBundle = false)
        {
            return TOS.Common.GetPath.MonsterTexture(monsterId, isBundle);
        }

        public Texture2D _LoadFromCache(int id)
        {
            // _AddToCache keeps at most one slot per id, so the first match is the only one.
            List<Slot> slots = _cachedSlots.Where(slot => slot.monsterId == id).ToList();

            if (slots.Count > 0)
            {
                return slots.First().texture;
            }

            return null;
        }

        public Texture2D _LoadFromBundle(int id)
        {
            return BundleManager.LoadMainAsset<Texture2D>(_GetResourcesName(id, true));
        }

        public Texture2D _LoadFromResources(int id)
        {
            // Resources uses the non-bundle form of the path.
            return Resources.Load(_GetResourcesName(id), typeof(Texture2D)) as Texture2D;
        }

        public void _AddToCache(int id, Texture2D texture)
        {
            // Eviction runs before the duplicate filter. With size 15 and 15 slots, the front slot
            // is cleared and removed, leaving 14. Then any slot with this id is dropped without
            // Clear, and the new slot brings the count to at most 15.
            if (_cachedSlots.Count >= _cacheSize)
            {
                _cachedSlots[0].Clear();
                _cachedSlots.RemoveAt(0);
            }
            _cachedSlots = _cachedSlots.Where(Slot => Slot.monsterId != id).ToList();
            _cachedSlots.Add(new Slot(id, texture));
        }
    }
}
