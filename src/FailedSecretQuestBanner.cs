/*
 * Banner with an empty constructor and an empty reset handler, adding no behaviour to BannerBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailedSecretQuestBanner : BannerBase{

	public FailedSecretQuestBanner() {

    }



	public void ClickResetyQuest (){
	}
}
