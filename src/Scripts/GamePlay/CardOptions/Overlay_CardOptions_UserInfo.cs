/*
 * Fills the user info overlay for one BaseUser with an ID line, a rank line and a social icon. The
 * icon is shown only for the local player registered through one of the four listed methods. A
 * null user returns early and leaves the previous contents.
 */
using UnityEngine;
using System.Linq;

public class Overlay_CardOptions_UserInfo : MonoBehaviour {
	public TextMesh title_TM;
	public TextContent rank_TM;
	public TextMesh id_TM;
	public tk2dSprite socialIconSprite;
	public string spriteNameFacebook;
	public string spriteNameTwitter;
	public string spriteNameWeibo;
	public string spriteNameEmail;



	string[] _availableSocialMethod = {"facebook","twitter","weibo","email"};

    public void SetCard(BaseUser user) {
        if (user == null) {
            return;
        }
			
		// Any displayUid other than the literal "[1]" shows the ID and a LABEL_18_1 rank line with
		// the level and name put in for "@num". Otherwise the ID is hidden and the name itself is
		// used as a locale key.
		if(user.displayUid != "[1]") {
			id_TM.renderer.enabled = true;
        	id_TM.text = "ID: "+user.displayUid;

			rank_TM.Text = Locale.t("LABEL_18_1", "@num", (user.level + "  " + user.name));
			rank_TM.Commit();
		} else {
			id_TM.renderer.enabled = false;

			rank_TM.Text = Locale.t(user.name);
			rank_TM.Commit();
		}

		// The icon's sprite name follows registrationType. When the icon is shown the ID text
		// moves to x 430; otherwise it moves to x 466.
		if(Game.runtimeData.user.uid == user.uid && _availableSocialMethod.Contains(Game.runtimeData.registrationType)){
			if(Game.runtimeData.registrationType == "facebook"){
				socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameFacebook);
				
			}

			if(Game.runtimeData.registrationType == "twitter"){
				socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameTwitter);
				
			}

			if(Game.runtimeData.registrationType == "weibo"){
				socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameWeibo);
				
			}

			if(Game.runtimeData.registrationType == "email"){
				socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameEmail);
				
			}
			socialIconSprite.renderer.enabled = true;

			id_TM.transform.localPosition = new Vector3(430, id_TM.transform.localPosition.y, id_TM.transform.localPosition.z);
		}else{
			socialIconSprite.renderer.enabled = false;
			id_TM.transform.localPosition = new Vector3(466, id_TM.transform.localPosition.y, id_TM.transform.localPosition.z);
		}
    }
}
