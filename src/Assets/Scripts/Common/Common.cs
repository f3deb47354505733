/*
 * Static helpers for a Unity game: spawning a GameObject with one component, naming the main theme
 * track, building a tk2d sprite collection from a texture only when none is passed in, and forming
 * resource paths for music and monster textures.
 */
using UnityEngine;

namespace TOS
{
    public class Common
    {
        public static T CreateObject<T>(string name) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            // Each new object starts at local position (10000, 20000, 30000), well away from the
            // origin.
            go.transform.localPosition = new Vector3(10000, 20000, 30000);
            go.AddComponent<T>();

            return go.GetComponent<T>();
        }

        /// <returns>The main theme bgm id.</returns>
        public static BgmId GetMainThemeBgmId()
        {
			return BgmId.MAIN_THEME_NIGHT;
        }

	    public static tk2dSpriteCollectionData SetSpriteCollectionData(
			tk2dSpriteCollectionData cData, 
			Texture2D texture,
			Transform parentTransform = null)
	    {
			// A non-null collection is returned unchanged, so texture and parentTransform are
			// ignored then.
			if(cData == null)
			{
				// The collection spans the whole texture, sized from the main camera's
				// orthographic size, so a camera must exist here.
				cData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(
					texture,
					tk2dSpriteCollectionSize.ForResolution(
						Camera.mainCamera.orthographicSize, 
						texture.width, 
						texture.height
					),
					new Rect(0, 0, texture.width, texture.height),
					new Vector2(0, 0)
				);

				if(parentTransform != null)
				{
					cData.transform.parent = parentTransform;
				}
			}
			return cData;
	    }

        public class GetPath
        {
			/// <returns>The background music path.</returns>
			/// <param name="bgmId">Bgm id.</param>
			public static string BackgroundMusic(BgmId bgmId, bool isBundle = false)
			{
				// The enum name is appended: MAIN_THEME_NIGHT with isBundle gives
				// "/BGM/MAIN_THEME_NIGHT".
				return (isBundle? "/" : string.Empty) + "BGM/" + bgmId;
			}

            public static string MonsterTexture(int monsterId, bool isBundle = false)
            {
                // For example, monsterId 12 with isBundle gives "/_MonsterTextures/12n".
                return (isBundle ? "/_" : string.Empty) + "MonsterTextures/" + monsterId + "n";
            }
        }
    }
}
