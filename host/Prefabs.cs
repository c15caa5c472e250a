// The prefab map: every prefab path the game's code loads (AssetBundleLoader.Load, which falls back to
// Resources.Load, and Resources.Load itself), built as the prefab holds it: the component the code looks for, its
// wired fields (Engine.Build) and the inspector values the code needs (buttons' messages, arrays it indexes,
// children placed under the camera that shows them). The paths are the code's own, extension included.
using System;
using System.Collections.Generic;
using LitJson;
using StandIn;
using UnityEngine;

public static class Prefabs
{
	public static void Register()
	{
		// The UI singletons.
		Engine.Prefabs["ui/PopupUI.prefab"] = Popup;
		Engine.Prefabs["ui/ProgressUI.prefab"] = Progress;
		Engine.Prefabs["ui/ConfigUI.prefab"] = Config;
		Engine.Prefabs["ui/TutorialUI.prefab"] = () => Engine.Build("TutorialUI", typeof(TutorialUI));
		Engine.Prefabs["ui/ChatUI.prefab"] = Chat;
		Engine.Prefabs["ui/AttendancePopupUI.prefab"] = Attendance;
		Engine.Prefabs["ui/MissionAlarmUI.prefab"] = MissionParts.Alarm;
		Engine.Prefabs["ui/RewardItemUI.prefab"] = RewardItem;
		Engine.Prefabs["ui/RewardCharacterUI.prefab"] = RewardCharacter;
		Engine.Prefabs["ui/MaxLevelPopupUI.prefab"] = () => Dialog("MaxLevelPopupUI", typeof(MaxLevelPopupUI), "ClickClose");
		Engine.Prefabs["ui/PongPopupUI.prefab"] = () => Dialog("PongPopupUI", typeof(PongPopupUI), "Hide", "ClickLaunch");
		Engine.Prefabs["ui/FriendInfoPopup.prefab"] = FriendInfo;
		Engine.Prefabs["ui/EquipmentSell.prefab"] = EquipmentSellPopup;
		Engine.Prefabs["ui/TooltipUI.prefab"] = Tooltip;
		Engine.Prefabs["ui/ShopPopupUI.prefab"] = ShopPopup;
		Engine.Prefabs["ui/CharacterBuyPopupUI.prefab"] = CharacterBuy;

		// The battle's pieces: shared effects and passives, the camera zoom, the gimmicks, the marks over the characters.
		Engine.Prefabs["ai/common_effect"] = () => Engine.Build("common_effect", typeof(CommonEffect));
		Engine.Prefabs["etc/common_passive"] = () => Engine.Build("common_passive", typeof(CommonPassive));
		Engine.Prefabs["etc/CameraZoom.prefab"] = () => Engine.Build("CameraZoom", typeof(PlayerTargetCamera));
		Engine.Prefabs["etc/Meteor.prefab"] = () => Engine.Build("Meteor", typeof(Meteor));
		Engine.Prefabs["etc/WaterSpout.prefab"] = () => Engine.Build("WaterSpout", typeof(Waterspout));
		Engine.Prefabs["etc/SlowPool.prefab"] = () => Engine.Build("SlowPool", typeof(SlowPool));
		Engine.Prefabs["etc/PoisonPool.prefab"] = () => Engine.Build("PoisonPool", typeof(PoisonPool));
		Engine.Prefabs["etc/Flame.prefab"] = () => Engine.Build("Flame", typeof(Flame));
		Engine.Prefabs["item/DroppedBox2.prefab"] = DroppedBox2;
		Engine.Prefabs["ui/TextPivot.prefab"] = () => Pivot("TextPivot", typeof(DamageText));
		Engine.Prefabs["ui/LabelPivot.prefab"] = () => Pivot("LabelPivot", typeof(BonusScoreText));
		Engine.Prefabs["ui/HPBarPivot.prefab"] = () => Pivot("HPBarPivot", typeof(HPBar));
		Engine.Prefabs["ui/ProfilePivot.prefab"] = () => Pivot("ProfilePivot", typeof(ProfileImage));
		Engine.Prefabs["ui/ProfileTexture.prefab"] = () => Part(Engine.Build("ProfileTexture", typeof(UITexture)), "frame", typeof(UISprite)).transform.parent.gameObject; // the picture in its frame
		Engine.Prefabs["ui/DamageText.prefab"] = () => Engine.Build("DamageText", typeof(HUDText));
		Engine.Prefabs["ui/ScoreText.prefab"] = () => Engine.Build("ScoreText", typeof(HUDText));
		Engine.Prefabs["ui/CoinText.prefab"] = () => Engine.Build("CoinText", typeof(HUDText));
		Engine.Prefabs["ui/ScoreLabel.prefab"] = () => Engine.Build("ScoreLabel", typeof(UILabel));
		Engine.Prefabs["ui/MonsterHPBar.prefab"] = () => Engine.Build("MonsterHPBar", typeof(UISlider));

		// The characters of the character table: the model and its AI parts.
		TextAsset table = Resources.Load("text/data/characterList.txt", typeof(TextAsset)) as TextAsset;
		foreach (JsonData row in JsonMapper.ToObject(table.text))
			Character((string)row["res"], (int)row["id"]);
		// The raid boss (the golem of the boss stages) is an AI_Boss.
		Engine.Prefabs["ai/ai/golem_MobAI.prefab"] = () => Boss("golem");
	}

	// ---- the UI singletons

	// The dialog: its label and buttons are shown by its camera; each button sends its onPress* to the dialog
	// (the extra buttons take the cancel path). The cancel button sits right of the centre: OK goes left of it.
	static GameObject Popup()
	{
		GameObject go = Engine.Build("PopupUI", typeof(PopupUI));
		PopupUI popup = go.GetComponent<PopupUI>();
		GameObject view = popup.rootCamera.gameObject;
		Under(view, popup.msgLabel.gameObject);
		Button(view, popup.okButton, "onPressOk", go);
		Button(view, popup.cancelButton, "onPressCancel", go).transform.localPosition = new Vector3(120f, 0f, 0f);
		Button(view, popup.characterButton, "onPressCharacter", go);
		Button(view, popup.messageButton, "onPressMessage", go);
		Button(view, popup.pvpButton, "onPressPvp", go);
		Button(view, popup.survivorButton, "onPressCancel", go);
		Button(view, popup.reviewButton, "onPressCancel", go);
		return go;
	}

	// The loading overlay: a camera showing a spinning mark; the code adds ProgressUI itself.
	static GameObject Progress()
	{
		GameObject go = new GameObject("ProgressUI");
		GameObject view = Engine.Build("rootCamera", typeof(UICamera));
		Under(go, view);
		Part(view, "spinner", typeof(RotateProgress));
		return go;
	}

	// The settings screen: tabs (OnSelectTab 1..3), the game and sound option panels with their radio groups
	// (checkbox i sends its panel's OnSelect*(i + 1)), and a close button.
	static GameObject Config()
	{
		GameObject go = Engine.Build("ConfigUI", typeof(ConfigUI));
		ConfigUI config = go.GetComponent<ConfigUI>();
		GameObject view = config.rootCamera.gameObject;
		Under(view, config.gameOptionPanel);
		Under(view, config.soundOptionPanel);
		Drop(config.infoPanel);
		config.infoPanel = Info(Part(view, "infoPanel", typeof(GameInfoPanel)));
		// The first tab is open: its checkbox checked, the other tabs' panels hidden.
		Radio(view, "tab", 3, go, "OnSelectTab")[0].isChecked = true;
		config.soundOptionPanel.SetActive(false);
		config.infoPanel.SetActive(false);
		GameObject game = config.gameOptionPanel;
		GameOptionPanel options = game.AddComponent<GameOptionPanel>();
		options.frameBoxes = Radio(game, "frame", 3, game, "OnSelectFrame");
		options.qualityBoxes = Radio(game, "quality", 3, game, "OnSelectQuality");
		options.vibrationBoxes = Tip(Radio(game, "vibration", 2, game, "OnSelectVibration"), 3);
		options.autoScreenOffBoxes = Radio(game, "autoScreenOff", 2, game, "OnSelectAutoScreenOff");
		options.pictureBoxes = Radio(game, "picture", 2, game, "OnSelectShowPicture");
		options.autoCounterAttackBoxes = Radio(game, "autoCounterAttack", 2, game, "OnSelectAutoCounterAttack");
		options.kakaoMsgBoxes = Tip(Radio(game, "kakaoMsg", 2, game, "OnSelectKakaoMessage"), 4);
		GameObject sound = config.soundOptionPanel;
		SoundOptionPanel volumes = sound.AddComponent<SoundOptionPanel>();
		volumes.bgmBoxes = Tip(Radio(sound, "bgm", 2, sound, "OnSelectBGM"), 2);
		volumes.sfxBoxes = Tip(Radio(sound, "sfx", 2, sound, "OnSelectSFX"), 1);
		Part(view, "closeButton", typeof(ClickToOpenPanel)).GetComponent<ClickToOpenPanel>().closeObjectList = new GameObject[] { go };
		return go;
	}

	// The settings' info tab: each button sends its Click* to the panel: the info pages (the guide in the web view on
	// its own camera, hidden until opened, with its close button), the coupon, the account id's copy, the logout.
	static GameObject Info(GameObject go)
	{
		GameInfoPanel info = go.GetComponent<GameInfoPanel>();
		GameObject guide = info.guidePanel.gameObject;
		Button(go, info.guideButton.gameObject, "ClickGuide", go);
		Button(go, info.csButton.gameObject, "ClickCS", go);
		Button(go, info.policyButton.gameObject, "ClickPolicy", go);
		Button(go, info.couponButton.gameObject, "ClickCoupon", go);
		Button(info.accountInfo, Child(info.accountInfo, "copyButton"), "ClickCopy", go);
		Button(go, Child(go, "logoutButton"), "ClickLogout", go);
		Under(guide, info.webView.gameObject);
		Button(guide, Child(guide, "closeGuideButton"), "CloseGuide", go);
		guide.SetActive(false);
		return go;
	}

	// The chat: ChatClient beside ChatUI; the input panel, the list, the preview and the channel label under the chat's
	// camera, the list's close button hiding what ChatUI.ShowList(false) hides; the character info on its own camera, hidden.
	static GameObject Chat()
	{
		GameObject go = Engine.Build("ChatUI", typeof(ChatUI), typeof(ChatClient));
		ChatUI chat = go.GetComponent<ChatUI>();
		ChatClient client = go.GetComponent<ChatClient>();
		GameObject view = chat.rootCamera.gameObject;
		Under(view, chat.inputPanel.gameObject);
		ChatViews(view, chat.listPanel.gameObject, client.chatList, client.chatPreview, client.channelLabel);
		GameObject input = Child(chat.inputPanel.gameObject, "input");
		input.AddComponent<UIInput>();
		ChatInput send = input.AddComponent<ChatInput>();
		send.chatclient = client;
		send.channelInput = Child(chat.inputPanel.gameObject, "channelInput").AddComponent<UIInput>();
		Button(chat.inputPanel.gameObject, Child(chat.inputPanel.gameObject, "sendButton"), "OnSubmit", input); // the line typed in input
		Button(chat.inputPanel.gameObject, Child(chat.inputPanel.gameObject, "channelButton"), "OnSubmitChannel", input); // the channel typed in channelInput
		Child(view, "chatButton").AddComponent<ClickOpenChatList>(); // opens the list (hidden at install)
		Part(chat.listPanel.gameObject, "closeButton", typeof(ClickToOpenPanel)).GetComponent<ClickToOpenPanel>().closeObjectList =
			new GameObject[] { chat.inputPanel.gameObject, chat.listPanel.gameObject };
		Drop(chat.characterInfoCamera.gameObject);
		GameObject info = Engine.Build("characterInfoCamera", typeof(UICamera), typeof(MyCharacterInfo));
		Under(go, info);
		chat.characterInfoCamera = info.GetComponent<UICamera>();
		CharacterInfo(info.GetComponent<MyCharacterInfo>());
		Button(info, Child(info, "closeButton"), "HideCharacterInfo", go);
		info.SetActive(false);
		return go;
	}

	// ChatTest as a scene holds it: its list, preview and channel label under its own camera.
	public static void ChatTestView(GameObject go)
	{
		ChatTest chat = go.GetComponent<ChatTest>();
		ChatViews(Part(go, "rootCamera", typeof(UICamera)), Child(go, "listPanel"), chat.chatList, chat.chatPreview, chat.channelLabel);
	}

	// A chat's list, preview and channel label under its camera view: the list a grid of chat lines in a draggable
	// panel (while it shows, only view takes touches), the preview one chat line.
	static void ChatViews(GameObject view, GameObject panel, ChatList list, ChatPreview preview, UILabel label)
	{
		Under(view, panel);
		Under(view, preview, label);
		panel.AddComponent<UIDraggablePanel>();
		Under(panel, list.gameObject);
		list.gameObject.AddComponent<UIGrid>();
		Drop(list.prefab);
		list.prefab = ChatLine();
		Drop(list.rootCamera.gameObject);
		list.rootCamera = view.GetComponent<UICamera>();
		Drop(preview.chatListItem.gameObject);
		preview.chatListItem = ChatLine().GetComponent<ChatListItem>();
		preview.chatListItem.transform.parent = preview.transform;
		preview.chatListItem.isPreview = true;
	}

	// A chat line: its text label and the sender's id (a touch opens the sender's info).
	public static GameObject ChatLine()
	{
		GameObject line = Engine.Build("line", typeof(ChatListItem));
		ChatListItem item = line.GetComponent<ChatListItem>();
		Drop(item.labelPrefab);
		item.labelPrefab = new GameObject("label");
		item.labelPrefab.AddComponent<UILabel>().font = new GameObject("font").AddComponent<UIFont>();
		Drop(item.idPrefab);
		item.idPrefab = Engine.Build("id", typeof(ChatId), typeof(BoxCollider));
		Drop(item.characterPrefab);
		item.characterPrefab = Engine.Build("character", typeof(ChatCharacter));
		return line;
	}

	// A character's info as MyCharacterInfo shows it: one model slot and the skill icons.
	public static void CharacterInfo(MyCharacterInfo info)
	{
		info.characterView.dataList = new CharacterViewData[] { new CharacterViewData() };
		SkillIcons(info.skillIcons);
	}

	public static void SkillIcons(MyCharacterSkillIcons icons)
	{
		Drop(icons.prefab);
		icons.prefab = Engine.Build("skillIcon", typeof(MyCharacterSkillIcon));
	}

	// The attendance stamp card: a slot per day; the close button hides it.
	static GameObject Attendance()
	{
		GameObject go = Dialog("AttendancePopupUI", typeof(AttendancePopupUI), "Hide");
		GameObject view = go.GetComponent<AttendancePopupUI>().rootCamera.gameObject;
		for (int day = 1; day <= 7; day++)
			Part(view, "day" + day, typeof(AttendanceDailySlot)).GetComponent<AttendanceDailySlot>().day = day;
		return go;
	}

	// The reward: an icon and its texts, four item slots for a list of rewards, the close button.
	static GameObject RewardItem()
	{
		GameObject go = Engine.Build("RewardItemUI", typeof(RewardItemUI));
		RewardItemUI reward = go.GetComponent<RewardItemUI>();
		GameObject view = reward.rootCamera.gameObject;
		Under(view, reward.titleLabel, reward.countLabel, reward.descLabel, reward.iconTexture);
		Button(view, reward.closeButton.gameObject, "OnClose", go);
		reward.itemSlots = Children<RewardItemSlot>(view, "item", 4);
		return go;
	}

	// The character reward and the gacha: the normal panel, the gacha panel (three spinning slots, the model, the
	// three grade backgrounds) and the buttons: OK and close end it, buy spins, rebuy (beside the discount) buys again.
	static GameObject RewardCharacter()
	{
		GameObject go = Engine.Build("RewardCharacterUI", typeof(RewardCharacterUI));
		RewardCharacterUI reward = go.GetComponent<RewardCharacterUI>();
		GameObject view = reward.rootCamera.gameObject;
		foreach (GameObject o in new GameObject[] { reward.normalPanel, reward.gachaPanel, reward.discountObj, reward.whitePanel, reward.priceInfo.gameObject })
			Under(view, o);
		reward.priceInfo.priceLabel.font = new GameObject("font").AddComponent<UIFont>();
		Under(reward.normalPanel, reward.titleLabel, reward.nameLabel, reward.iconTexture, reward.gradeGauge);
		Under(reward.gachaPanel, reward.gachaCharacterView, reward.gachaGradeGauge, reward.gachaNameLabel, reward.gachaTitleLabel,
			reward.gachaResultTexture, reward.gachaDesc, reward.readyEffectComponent, reward.resultEffectComponent);
		reward.gachaCharacterView.dataList = new CharacterViewData[] { new CharacterViewData() };
		reward.gachaSlots = Children<CharacterSlotBase>(reward.gachaPanel, "slot", 3);
		reward.successBG = new GameObject[] { Child(reward.gachaPanel, "success0"), Child(reward.gachaPanel, "success1"), Child(reward.gachaPanel, "success2") };
		Button(view, reward.okButton.gameObject, "OnClose", go);
		Button(view, reward.closeButton.gameObject, "OnClose", go);
		Button(view, reward.buyButton.gameObject, "ClickGacha", go);
		Button(reward.discountObj, Child(reward.discountObj, "rebuyButton"), "ClickRebuy", go);
		return go;
	}

	// A user found by the chat or the search: the character slot, the text, and the buttons to the user's info,
	// to ask friendship, and to close.
	static GameObject FriendInfo()
	{
		GameObject go = Dialog("FriendInfoPopup", typeof(FriendInfoPopup), "Hide", "SwitchScene", "AddFriend");
		FriendInfoPopup popup = go.GetComponent<FriendInfoPopup>();
		GameObject view = popup.rootCamera.gameObject;
		Under(view, popup.msgLabel.gameObject);
		Part(view, "slot", typeof(CharacterSlotBase));
		return go;
	}

	// The equipment-full notice: OK (before a stage) or to the manage screen (in the shop), both onPressOk.
	static GameObject EquipmentSellPopup()
	{
		GameObject go = Dialog("EquipmentSell", typeof(EquipmentSell), "Hide");
		EquipmentSell popup = go.GetComponent<EquipmentSell>();
		GameObject view = popup.rootCamera.gameObject;
		Under(view, popup.msgLabel.gameObject);
		Button(view, popup.okButton.gameObject, "onPressOk", go);
		Button(view, popup.manageButton.gameObject, "onPressOk", go);
		return go;
	}

	// The cash shop popup: a grid of shop slots under its camera, the cash label, the close button.
	static GameObject ShopPopup()
	{
		GameObject go = Dialog("ShopPopupUI", typeof(ShopPopupUI), "Hide");
		ShopPopupUI shop = go.GetComponent<ShopPopupUI>();
		GameObject view = go.GetComponentsInChildren<UICamera>(true)[0].gameObject;
		Under(view, shop.cashLabel.gameObject);
		Part(view, "grid", typeof(UIGrid));
		Drop(shop.prefab);
		shop.prefab = ShopSlot();
		return go;
	}

	// A shop slot (ShopPopupUI's and the shop's list): a name label per slot type, the bonus label in its own holder,
	// the discount (its mark, the new price, the line over the old price, which is measured), a sprite per price type,
	// and the buy button (Buy to the slot).
	public static GameObject ShopSlot()
	{
		GameObject slot = Engine.Build("ShopItemSlot", typeof(ShopItemSlot));
		ShopItemSlot s = slot.GetComponent<ShopItemSlot>();
		s.slotTypeObj = new GameObject[] { Part(slot, "normal", typeof(UILabel)), Part(slot, "card", typeof(UILabel)) };
		s.bonusLabel.transform.parent = Child(slot, "bonus").transform;
		s.discount = new GameObject[] { Child(slot, "sale"), Part(slot, "salePrice", typeof(UILabel)), Part(slot, "saleLine", typeof(UISprite)) };
		s.priceLabel.font = new GameObject("font").AddComponent<UIFont>();
		s.priceTypeSprites = Children<UISprite>(slot, "priceType", 5);
		Button(slot, Child(slot, "buyButton"), "Buy", slot);
		return slot;
	}

	// A character for sale: its picture, name, attack type, grade, skills and text, OK (buy) and cancel.
	static GameObject CharacterBuy()
	{
		GameObject go = Dialog("CharacterBuyPopupUI", typeof(CharacterBuyPopupUI), "Hide", "onPressOk");
		CharacterBuyPopupUI popup = go.GetComponent<CharacterBuyPopupUI>();
		GameObject view = popup.rootCamera.gameObject;
		Under(view, popup.texture, popup.nameLabel, popup.atkTypeLabel, popup.msgLabel, popup.gradeGauge, popup.skillIcons);
		SkillIcons(popup.skillIcons);
		return go;
	}

	// A popup with a UICamera field named rootCamera (or, without one, a camera child) holding buttons that send
	// these methods to the popup: the first one is the close button.
	static GameObject Dialog(string name, Type type, params string[] methods)
	{
		GameObject go = Engine.Build(name, type);
		UICamera[] cameras = go.GetComponentsInChildren<UICamera>(true);
		GameObject view = cameras.Length > 0 ? cameras[0].gameObject : Part(go, "rootCamera", typeof(UICamera));
		for (int i = 0; i < methods.Length; i++)
			Button(view, Child(view, i == 0 ? "closeButton" : methods[i] + "Button"), methods[i], go);
		return go;
	}

	// ---- the battle's pieces

	// The treasure box (LevelLoader.CreateBox, the gift box, DropManager): the box character (201) as CreateMob makes a
	// monster, on the Monster layer: its model, and its AI part (BoxHit, BoxDie) with the character id under it.
	// DroppedBox flies it to where it lands in 0.5 s and gives it 5 hits.
	static GameObject DroppedBox2()
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ai/box.prefab", typeof(GameObject)));
		go.name = "DroppedBox2";
		go.tag = "Monster";
		go.layer = LayerMask.NameToLayer("Monster");
		go.AddComponent<CharacterController>();
		GameObject part = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ai/ai/box_MobAI.prefab", typeof(GameObject)));
		Under(go, part);
		part.GetComponent<AI>().characterId = 201;
		DroppedBox box = go.AddComponent<DroppedBox>();
		box.hp = 5;
		box.flyTime = 0.5f;
		box.flyHeight = 1f;
		return go;
	}

	// A mark over a character: the pivot that follows it, the script on its child.
	static GameObject Pivot(string name, Type script)
	{
		GameObject pivot = new GameObject(name);
		Part(pivot, script.Name, script);
		return pivot;
	}

	// A character: the model ("ai/<res>.prefab": clips, sound, the animation controller) and its AI parts
	// ("ai/ai/<res>_AI|_PartyAI|_MobAI.prefab": the AI with its states, speeds, clips and skills). Heroes (ids
	// below 100) move freely and follow as party members; the others patrol and chase; the box (2xx) only takes
	// hits and breaks.
	static void Character(string res, int id)
	{
		Engine.Prefabs["ai/" + res + ".prefab"] = () =>
		{
			GameObject model = new GameObject(res);
			model.AddComponent<Animation>();
			model.AddComponent<AudioSource>();
			model.AddComponent<AnimationController>();
			model.AddComponent<WeaponScaler>(); // scales a weapon mesh rooted at a "Prop" bone, if the model has one
			// The skills the character screens show (MyCharacterSkillIcons reads the model's): the AI's, kept inactive.
			GameObject skills = new GameObject("skills");
			skills.transform.parent = model.transform;
			skills.SetActive(false);
			skills.AddComponent<SkillManager>().skillList = (Resources.Load("ai/ai/" + res + "_AI.prefab", typeof(GameObject)) as GameObject).GetComponent<SkillManager>().skillList;
			return model;
		};
		bool hero = id < 100, box = id >= 200 && id < 300;
		Engine.Prefabs["ai/ai/" + res + "_AI.prefab"] = () => AIPart(res + "_AI", hero ? Data("FreeMove", "FreeMove", 3f, 6f, 5f) : Data("Patrol", "ChaseAttack", 2f, 3f, 0f), hero);
		Engine.Prefabs["ai/ai/" + res + "_PartyAI.prefab"] = () => AIPart(res + "_PartyAI", Data("Follow", "ChaseAttack", 3f, 6f, 5f), hero);
		Engine.Prefabs["ai/ai/" + res + "_MobAI.prefab"] = () =>
		{
			AIData data = Data("Patrol", box ? "Patrol" : "ChaseAttack", box ? 0f : 2f, box ? 0f : 3f, 0f);
			if (box)
			{
				data.hitScript = "BoxHit";
				data.dieScript = "BoxDie";
			}
			return AIPart(res + "_MobAI", data, false);
		};
	}

	static GameObject AIPart(string name, AIData data, bool hero)
	{
		return AIPart<AI>(name, data, hero);
	}

	static GameObject AIPart<T>(string name, AIData data, bool hero) where T : AI
	{
		GameObject go = new GameObject(name);
		AI ai = go.AddComponent<T>();
		ai.data = data;
		ai.aniData = new AnimationData[] { Clip("idle", 1f), Clip("walk", 1f), Clip("hit", 0.3f), Clip("die", 0.5f), Clip("attack01", 0.6f, 0.3f), Clip("skill01", 0.8f, 0.4f) };
		ai._immuneList = new BuffType[0];
		ai.linkedObjects = new GameObject[0];
		ai.damageTextPrefab = Resources.Load("ui/DamageText.prefab", typeof(GameObject)) as GameObject;
		ai.hpBarPrefab = Resources.Load("ui/MonsterHPBar.prefab", typeof(GameObject)) as GameObject;
		SkillManager skills = go.AddComponent<SkillManager>();
		skills.skillList = hero ? new SkillData[] { Skill("attack01", 1.5f, 1f, 0f), Skill("skill01", 3f, 2f, 5f) } : new SkillData[] { Skill("attack01", 1.5f, 0.5f, 0f) };
		if (hero)
			skills.skillList[1].skillIcon = Resources.Load("ui/skillIcons/1.png", typeof(Texture)) as Texture;
		skills.passiveSkillList = new PassiveSkillData[0];
		go.AddComponent<ProjectileManager>();
		go.AddComponent<EffectController>().effectList = new EffectData[0];
		go.AddComponent<SoundController>().soundList = new SoundData[0];
		return go;
	}

	static AIData Data(string idle, string targeted, float walkSpeed, float dashSpeed, float dashRange)
	{
		AIData data = new AIData();
		data.idleScript = idle;
		data.targetedScript = targeted;
		data.hitScript = "Hit";
		data.dieScript = "Die";
		data.walkSpeed = walkSpeed;
		data.dashSpeed = dashSpeed;
		data.dashRange = dashRange;
		return data;
	}

	// A clip of that length; an attack or skill clip hits at its skill signal.
	static AnimationData Clip(string name, float length, float skillSignal = -1f)
	{
		AnimationData clip = new AnimationData();
		clip.aniName = name;
		clip.length = length;
		if (skillSignal >= 0f)
		{
			AnimationSignal signal = new AnimationSignal();
			signal.time = skillSignal;
			signal.type = SignalType.Skill;
			clip.signals = new AnimationSignal[] { signal };
		}
		return clip;
	}

	static SkillData Skill(string aniName, float range, float damageMul, float coolTime)
	{
		SkillData skill = new SkillData();
		skill.aniName = aniName;
		skill.range = range;
		skill.damageMul = damageMul;
		skill.coolTime = coolTime;
		skill.buffData = new BuffData2();
		skill.buffData2 = new BuffData2();
		skill.normalHit = new HitData();
		skill.criticalHit = new HitData();
		return skill;
	}

	// ---- the boss

	// The raid boss's AI part: AI_Boss (idle Patrol, which goes for the hero at once; BossAttack uses the skills its
	// phases pick, at any distance; BossHit hands straight back) with BossAttackManager beside it. The boss's hits
	// land only through its clips' Event signals "AttackProcess" (the attack point in intParameter, the prop or the
	// warning in objectReferenceParameter), one attack kind per skill: attack01 Normal and skill01 Ground (3 hits) at
	// the stage's attack points, skill02 Object (falling rocks scattered round the hero), skill03 Recall (two goblins
	// at the stage's recall points), skill04 Wide (the whole stage, with a quake effect). Phases at 0, 20 and 40 s.
	static GameObject Boss(string res)
	{
		AIData data = Data("Patrol", "BossAttack", 0f, 0f, 0f);
		data.hitScript = "BossHit";
		GameObject go = AIPart<AI_Boss>(res + "_MobAI", data, false);
		AI_Boss boss = go.GetComponent<AI_Boss>();

		// The falling rock: a warning for 1 s, then it drops and hits within 1.5 of where it fell; dust, then it goes.
		GameObject rock = Engine.Build("BossRock", typeof(BossAttackPropSingle));
		BossAttackPropSingle single = rock.GetComponent<BossAttackPropSingle>();
		single._propType = BossAttackPropSingle.PropType.Fall;
		single._activeTime = 1f;
		single._attackRadius = 1.5f;
		GameObject rocks = Engine.Build("BossRockRain", typeof(BossAttackPropRandom));
		rocks.GetComponent<BossAttackPropRandom>()._propPrefab = new UnityEngine.Object[] { rock, rock, rock };
		rocks.GetComponent<BossAttackPropRandom>()._radius = 3f;
		// The quake: shown over the stage for 3 s.
		GameObject quake = Engine.Build("BossQuake", typeof(BossAttackPropSingle));
		quake.GetComponent<BossAttackPropSingle>()._propType = BossAttackPropSingle.PropType.Wide;

		boss.aniData = new AnimationData[] { Clip("idle", 1f), Clip("walk", 1f), Clip("hit", 0.3f), Clip("die", 0.5f),
			Attack("attack01", 1f, 0.5f, 0, null), Attack("skill01", 1.5f, 0.6f, 1, null), Attack("skill02", 1.2f, 0.6f, 0, rocks),
			Attack("skill03", 1.2f, 0.8f, 0, null), Attack("skill04", 2f, 1.2f, 0, quake) };
		SkillData ground = Skill("skill01", 0f, 0.5f, 4f);
		ground.maxHitCount = 3;
		ground.hitInterval = 300;
		go.GetComponent<SkillManager>().skillList = new SkillData[] { Skill("attack01", 0f, 0.5f, 0f), ground, Skill("skill02", 0f, 1f, 6f),
			Skill("skill03", 0f, 0f, 20f), Skill("skill04", 0f, 1f, 10f) };

		boss._bossAttackPhases = new BossPhase[] {
			Phase(0f, "BOSS_PHASE1", Pattern("attack01", 60, "Standby", 40), Pattern("attack01", 50, "skill01", 50)),
			Phase(20f, "BOSS_PHASE2", Pattern("skill02", 100), Pattern("attack01", 50, "skill01", 50), Pattern("skill04", 100)),
			Phase(40f, "BOSS_PHASE3", Pattern("skill03", 100), Pattern("skill04", 50, "skill02", 50), Pattern("skill01", 70, "attack01", 30)) };

		BossAttackManager attacks = go.AddComponent<BossAttackManager>();
		RecallData left = new RecallData(), right = new RecallData();
		left.characterIdx = right.characterIdx = 102;
		left.characterLevel = right.characterLevel = 1;
		right.recallPointIdx = 1;
		attacks._attackData = new BossAttackData[] { AttackData("attack01", BossAttackType.Normal), AttackData("skill01", BossAttackType.Ground),
			AttackData("skill02", BossAttackType.Object), AttackData("skill03", BossAttackType.Recall, left, right), AttackData("skill04", BossAttackType.Wide) };
		return go;
	}

	// A boss clip that sends AttackProcess at that time.
	static AnimationData Attack(string name, float length, float time, int point, UnityEngine.Object prop)
	{
		AnimationData clip = Clip(name, length);
		AnimationSignal signal = new AnimationSignal();
		signal.time = time;
		signal.type = SignalType.Event;
		signal.param = "AttackProcess";
		signal.intParameter = point;
		signal.objectReferenceParameter = prop;
		clip.signals = new AnimationSignal[] { signal };
		return clip;
	}

	static BossAttackData AttackData(string aniName, BossAttackType type, params RecallData[] recall)
	{
		BossAttackData data = new BossAttackData();
		data.aniName = aniName;
		data.attackType = type;
		data.recallData = recall;
		return data;
	}

	public static BossPhase Phase(float time, string messageId, params BossSkillPattern[] patterns)
	{
		BossPhase phase = new BossPhase();
		phase.timeCondition = time;
		phase.phaseMessageID = messageId;
		phase.attackPatterns = patterns;
		return phase;
	}

	// Skill names and their rates, in pairs.
	public static BossSkillPattern Pattern(params object[] rates)
	{
		BossSkillPattern pattern = new BossSkillPattern();
		pattern.useSkillRates = new BossUseSkillRate[rates.Length / 2];
		for (int i = 0; i < pattern.useSkillRates.Length; i++)
		{
			pattern.useSkillRates[i] = new BossUseSkillRate();
			pattern.useSkillRates[i].skillName = (string)rates[2 * i];
			pattern.useSkillRates[i].rate = (int)rates[2 * i + 1];
		}
		return pattern;
	}

	// ---- helpers

	// An option's help icon in its radio group: its tooltip is the text OPTION<index>.
	static UICheckbox[] Tip(UICheckbox[] boxes, int index)
	{
		Child(boxes[0].transform.parent.gameObject, "tip").AddComponent<GameOptionTooltip>().index = index;
		return boxes;
	}

	// A radio group: checkbox i sends method(i + 1) to listener when it is checked.
	static UICheckbox[] Radio(GameObject parent, string name, int count, GameObject listener, string method)
	{
		GameObject group = Child(parent, name);
		UICheckbox[] boxes = new UICheckbox[count];
		for (int i = 0; i < count; i++)
		{
			GameObject box = Child(group, name + (i + 1));
			UIActivateCheckBox message = box.AddComponent<UIActivateCheckBox>();
			message.eventListener = listener;
			message.method = method;
			message.param = i + 1;
			boxes[i] = box.AddComponent<UICustomCheckbox>();
			boxes[i].radioButtonRoot = group.transform;
		}
		return boxes;
	}

	// A button that sends method to target, shown by view.
	static ClickMessageToParent Button(GameObject view, GameObject button, string method, GameObject target)
	{
		Under(view, button);
		return Button(button, method, target);
	}

	// The helpers of the scene and prefab maps (host/*.cs: using static Prefabs).

	// A button that sends method to target.
	public static ClickMessageToParent Button(GameObject button, string method, GameObject target)
	{
		ClickMessageToParent click = Click(button, method);
		click.targetObject = target;
		return click;
	}

	// A button's message to its parent (or to targetObject).
	public static ClickMessageToParent Click(GameObject button, string method)
	{
		ClickMessageToParent click = button.AddComponent<ClickMessageToParent>();
		click.methodName = method;
		return click;
	}

	// A button that opens these panels and closes those.
	public static GameObject Panel(GameObject button, GameObject[] open, params GameObject[] close)
	{
		ClickToOpenPanel panel = button.AddComponent<ClickToOpenPanel>();
		panel.openObjectList = open;
		panel.closeObjectList = close;
		return button;
	}

	public static GameObject Under(GameObject parent, GameObject child)
	{
		child.transform.parent = parent.transform;
		return child;
	}

	// Parts as the prefab holds them: under parent.
	public static void Under(GameObject parent, params Component[] parts)
	{
		foreach (Component part in parts)
			part.transform.parent = parent.transform;
	}

	// The tooltip: its labels are printed in a font (it sizes its frame to their printed text).
	static GameObject Tooltip()
	{
		GameObject go = Engine.Build("TooltipUI", typeof(TooltipUI));
		foreach (UILabel label in go.GetComponentsInChildren<UILabel>(true))
			label.font = new GameObject("font").AddComponent<UIFont>();
		return go;
	}

	// A wired child the prefab does not hold: out of the hierarchy (the template is never in the scene).
	internal static void Drop(GameObject wired)
	{
		wired.transform.parent = null;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A child as the prefab wires it.
	public static GameObject Part(GameObject parent, string name, params Type[] components)
	{
		GameObject go = Engine.Build(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	public static T[] Children<T>(GameObject parent, string name, int count) where T : Component
	{
		T[] list = new T[count];
		for (int i = 0; i < count; i++)
			list[i] = Part(parent, name + i, typeof(T)).GetComponent<T>();
		return list;
	}
}
