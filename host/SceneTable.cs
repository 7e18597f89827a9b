using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes, which are not written: each scene's root scripts and named objects ("Name:Type",
	/// "-" at the end for one that starts inactive), the array counts that the code implies, the
	/// placeholders that start inactive, placeholder positions that the code hit-tests, and the
	/// fields that hold prefabs. Keys are "Class.field", with "[i]" for one array element.
	/// </summary>
	public static class SceneTable
	{
		public class Scene
		{
			public string[] Roots;
			public Scene(params string[] roots) { Roots = roots; }
		}

		static Scene Game(string gameClass)
		{
			return new Scene(gameClass, "GameCommonController", "GameDialogsController", "Audio:AudioSource");
		}

		public static readonly Dictionary<string, Scene> Scenes = new Dictionary<string, Scene>
		{
			{ "MainMenu", new Scene("GUIMainMenu", "GUISettings-", "GUIShop:GUIShop+UIRoot-", "GUIGlobalLeaderBoard-",
				"MainController", "FacebookController", "SinaWeiboController", "GoogleIABEventListener:Prime31.GoogleIABEventListener", "Audio:AudioSource") },
			{ "UI_GameSelection", new Scene("SceneSelectionController", "GUIStageSelection-", "GUIStageName-", "GUIStageDescription-", "DialogTutorial-", "GUIArcade-",
				"GUIArcade/exit_trigger:GUIArcade_exit_trigger+BoxCollider", "GUIArcade/timeScale_trigger:GUIArcade_timeScale_trigger+BoxCollider", "Audio:AudioSource") },
			{ "UI_GameResult", new Scene("GUIResult:GUIResult+UIRoot", "GUIResultLeaderboard-", "FacebookController", "GoogleIABEventListener:Prime31.GoogleIABEventListener", "Audio:AudioSource") },
			{ "GameWhackAMole", Game("GameWhackAMole") },
			{ "GameFootball", Game("GameFootball") },
			{ "GameDaMo", Game("GameDaMo") },
			{ "GameShotZombie", Game("GameShotZombie") },
			{ "GameCups", Game("GameCups") },
			{ "GameMath", Game("GameMath") },
			{ "GameNose", Game("GameNose") },
			{ "GameGlimpseMan", Game("GameGlimpseMan") },
			{ "GameCockroach", Game("GameCockroach") },
			{ "GameVegetable", new Scene("GameVegetable", "GameCommonController", "GameDialogsController", "Audio:AudioSource", "BtnSlide:BoxCollider") },
			{ "GameBalance", Game("GameBalance") },
			{ "GameSushi", Game("GameSushi") },
			{ "GameF5", Game("GameF5") },
			{ "GameBombBurning", new Scene("GameBombBurning", "GameCommonController", "GameDialogsController", "Audio:AudioSource", "deadLine:BoxCollider") },
			{ "GameMonalisa", Game("GameMonalisa") },
			{ "GameEmoji", Game("GameEmoji") },
			{ "GameHoldButton", Game("GameHoldButton") },
			{ "GameColor", Game("GameColor") },
			{ "GameDice", new Scene("GameDice", "GameCommonController", "GameDialogsController", "Audio:AudioSource", "Top:BoxCollider", "Ground:BoxCollider") },
			{ "GameShootCan", ShootCan() },
			{ "GameFishBall", Game("GameFishBall") },
			{ "GameBattery", Game("GameBattery") },
			{ "GameTissue", Game("GameTissue") },
			{ "GamePushup", Game("GamePushup") },
			{ "GameSaveMoney", Game("GameSaveMoney") },
			{ "GameSausageStick_2", Game("GameSausage_Stick") },
			{ "GameHopscotch", Game("GameHopscotch") },
			{ "GameEyetest", new Scene("GameEyetest", "GameCommonController", "GameDialogsController", "Audio:AudioSource", "GOEyetestPos:Transform") },
			{ "GameHamburger", new Scene("UIRoot/GameHamburger:GameHamburger", "GameCommonController", "GameDialogsController", "Audio:AudioSource",
				"GOHbgSample:Transform", "GOHbgDefaultPos:Transform") },
			{ "GameMusicTap", new Scene("GameMusic_Tap:GameMusic_Tap+BoxCollider", "GameCommonController", "GameDialogsController", "Audio:AudioSource",
				"posBlackLine:MT_BlackLine+BoxCollider") },
			{ "GameGhostLeg", new Scene("GameGhostLeg:GameGhostLeg+UIRoot", "GameCommonController", "GameDialogsController", "Audio:AudioSource") },
			{ "GameClock12", Game("GameClock12") },
			{ "GameNeurasthenia", Game("GameNeurasthenia") },
			{ "GameFindDifferences", Game("GameFindDifferences") },
			{ "GameBoxClear", Game("GameBoxClear") },
			{ "GamePiano", Game("GamePiano") },
		};

		// The can spots that GameShootCan finds by name: Patt<pattern 0-9>pos<1-11>.
		static Scene ShootCan()
		{
			List<string> roots = new List<string>(Game("GameShootCan").Roots);
			for (int p = 0; p < 10; p++)
				for (int n = 1; n <= 11; n++) roots.Add("Patt" + p + "pos" + n + ":Transform");
			return new Scene(roots.ToArray());
		}

		// The leaderboard's stage icons, one a stage of the task order (GameUtil.gameList), ids from 1.
		static string[] StageIcons()
		{
			string[] icons = new string[24];
			for (int i = 0; i < icons.Length; i++) icons[i] = "Stage" + (i + 1) + ":GUIGLB_stage:0,0,0:id=" + (i + 1);
			return icons;
		}

		public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
		{
			// The shop's six products (ShopUtil.productIdList); ten rows a leaderboard list.
			{ "GUIShop.lblPriceList", 6 }, { "GUIGlobalLeaderBoard.globalRows", 10 }, { "GUIGlobalLeaderBoard.friendRows", 10 },
			{ "GUIStageSelection.buttonList", 24 }, { "GUIStageSelection.ImgGoalBar", 3 }, { "GUIStageSelection.dot", 4 },
			{ "GUIStageDescription.ImgScore", 7 }, { "GUIStageDescription.lblScore", 6 },
			{ "GameGlimpseMan.spriteUFO", 3 }, { "GameGlimpseMan.imgButtons", 3 },
			{ "GameCockroach.ImgCockroach", 3 }, { "GameCockroach.cockroachStartPos", 3 }, { "GameCockroach.cockroachGoalPos", 3 },
			{ "GameCockroach.cockroachTopGoalPos", 3 }, { "GameCockroach.ImgCatHand", 3 }, { "GameCockroach.SpriteExplosion", 3 },
			{ "GameVegetable.SpriteSlash", 3 },
			{ "GameSushi.ImgSushi", 3 }, { "GameSushi.spriteBtn", 3 }, { "GameSushi.frameBtn", 3 }, { "GameSushi.lblBtn", 3 }, { "GameSushi.sushiPos", 5 },
			{ "GameBombBurning.fires", 2 }, { "GameMonalisa.prefab_pic", 2 }, { "GameMonalisa.tutorialPos", 2 }, { "GameEmoji.prefabEmoji", 3 },
			{ "GameColor.PrefabsWord", 8 }, { "GameDice.dice", 3 }, { "GameDice.dice_projector", 3 }, { "GameDice.ImgCross", 3 },
			{ "GameDice.dice_Material", 6 }, { "GameDice.dice_Face", 15 }, { "GameShootCan.ImgCan", 3 },
			{ "GameSaveMoney.SpriteMoneyPrefab", 1 }, { "GameSaveMoney.showMoneyPos", 7 },
			{ "DialogPause.Btn", 3 },
			// The result dial's seven grade words (F to S) and the arcade mode's life icons, one a life of a new run (GameUtil.clearArcade).
			{ "GUIResult.word", 7 }, { "GUIResult.arcadeLife", 10 },
			{ "GameWhackAMole.tutorialPos", 3 }, { "GameWhackAMole.ImgMole", 3 }, { "GameWhackAMole.startPos", 3 }, { "GameWhackAMole.appearPos", 3 },
			{ "GameWhackAMole.ImgHammer", 3 }, { "GameWhackAMole.prefabMiss", 3 },
			{ "GameFootball.imgLifes", 3 }, { "GameFootball.ballsReserved", 10 }, { "GameDaMo.bricksReserved", 8 },
			{ "GameCups.SpriteCup", 3 }, { "GameCups.cupsPos", 9 }, { "GameCups.coinsPos", 3 }, { "GameCups.ImgLight", 3 },
			{ "GameSausage_Stick.chefFace", 3 }, { "GameHopscotch.gridPrefabs", 3 }, { "GameEyetest.eyetestPrefab", 3 }, { "GameEyetest.eyetestScale", 3 },
			{ "GameHamburger.burgerLayerPrefab", 5 }, { "GameHamburger.burgerLayerScale", 5 },
			{ "GameGhostLeg.Step", 10 }, { "GameGhostLeg.StepLeft", 10 }, { "GameGhostLeg.StepMid", 10 }, { "GameGhostLeg.StepRight", 10 },
			{ "GameGhostLeg.startPos", 3 }, { "GameGhostLeg.endPos", 3 }, { "GameGhostLeg.mainBlackLine", 3 },
			{ "GameNeurasthenia.cardPos", 16 }, { "GameNeurasthenia.original_card_face", 1 }, { "GameNeurasthenia.card_face", 8 },
			{ "GameFindDifferences.prefabMark", 5 }, { "GameFindDifferences.picA", 5 }, { "GameFindDifferences.picB", 5 },
			{ "GameBoxClear.startPos", 3 }, { "GamePiano.audioPiano", 7 }, { "GamePiano.BtnTween", 7 },
		};

		public static readonly HashSet<string> Inactive = new HashSet<string>
		{
			"GameDialogsController.dialogOut", "GameDialogsController.dialogPause", "GameDialogsController.guiResultCalculating",
			"GameDialogsController.guiLoading", "GameDialogsController.imgGo", "GameDialogsController.imgTimesUp", "GameDialogsController.scoreObj",
			"GUIMainMenu.guiLoading", "GUIStageSelection.ImgBlack", "GUIStageDescription.arcadeTarget", "GameCups.SpriteCoin",
			"GUIResult.guiLoading", "GUIResult.objFail", "GUIResult.objFailShadow", "GUIResult.imgStar1", "GUIResult.imgStar2", "GUIResult.ImgAlphaRed",
			"GUIResult.ImgAlphaPurple", "GUIResult.dialogCheat", "GUIResult.arcadeLifeGrp", "GUIResult.BtnSkip", "GUIResultLeaderboard.guiLoading",
			// The crosses shown for a mistake.
			"GameDaMo.imgCross", "GameCups.ImgCross", "GameMath.ImgCross", "GameColor.ImgCross", "GameClock12.ImgCross", "GameBoxClear.ImgCross",
			"GameFindDifferences.ImgCross",
		};

		public static readonly Dictionary<string, Vector3> Positions = WithLadder(new Dictionary<string, Vector3>
		{
			// Six stage buttons a page, three by two around the page's centre (the pages, a screen wide, sit 960 apart in their grid).
			{ "GUIStageSelection.buttonList[0]", new Vector3(-250, 100, 0) }, { "GUIStageSelection.buttonList[1]", new Vector3(0, 100, 0) }, { "GUIStageSelection.buttonList[2]", new Vector3(250, 100, 0) },
			{ "GUIStageSelection.buttonList[3]", new Vector3(-250, -100, 0) }, { "GUIStageSelection.buttonList[4]", new Vector3(0, -100, 0) }, { "GUIStageSelection.buttonList[5]", new Vector3(250, -100, 0) },
			{ "GUIStageSelection.buttonList[6]", new Vector3(-250, 100, 0) }, { "GUIStageSelection.buttonList[7]", new Vector3(0, 100, 0) }, { "GUIStageSelection.buttonList[8]", new Vector3(250, 100, 0) },
			{ "GUIStageSelection.buttonList[9]", new Vector3(-250, -100, 0) }, { "GUIStageSelection.buttonList[10]", new Vector3(0, -100, 0) }, { "GUIStageSelection.buttonList[11]", new Vector3(250, -100, 0) },
			{ "GUIStageSelection.buttonList[12]", new Vector3(-250, 100, 0) }, { "GUIStageSelection.buttonList[13]", new Vector3(0, 100, 0) }, { "GUIStageSelection.buttonList[14]", new Vector3(250, 100, 0) },
			{ "GUIStageSelection.buttonList[15]", new Vector3(-250, -100, 0) }, { "GUIStageSelection.buttonList[16]", new Vector3(0, -100, 0) }, { "GUIStageSelection.buttonList[17]", new Vector3(250, -100, 0) },
			{ "GUIStageSelection.buttonList[18]", new Vector3(-250, 100, 0) }, { "GUIStageSelection.buttonList[19]", new Vector3(0, 100, 0) }, { "GUIStageSelection.buttonList[20]", new Vector3(250, 100, 0) },
			{ "GUIStageSelection.buttonList[21]", new Vector3(-250, -100, 0) }, { "GUIStageSelection.buttonList[22]", new Vector3(0, -100, 0) }, { "GUIStageSelection.buttonList[23]", new Vector3(250, -100, 0) },
			// The grade marks F, E ... S under the stage description, left to right (F is the seventh).
			{ "GUIStageDescription.ImgScore[6]", new Vector3(-300, -300, 0) }, { "GUIStageDescription.ImgScore[0]", new Vector3(-200, -300, 0) },
			{ "GUIStageDescription.ImgScore[1]", new Vector3(-100, -300, 0) }, { "GUIStageDescription.ImgScore[2]", new Vector3(0, -300, 0) },
			{ "GUIStageDescription.ImgScore[3]", new Vector3(100, -300, 0) }, { "GUIStageDescription.ImgScore[4]", new Vector3(200, -300, 0) },
			{ "GUIStageDescription.ImgScore[5]", new Vector3(300, -300, 0) },
			// The cockroaches' three lanes: they dash up from their starts to the goals.
			{ "GameCockroach.cockroachStartPos[0]", new Vector3(-200, -250, 0) }, { "GameCockroach.cockroachGoalPos[0]", new Vector3(-200, 250, 0) }, { "GameCockroach.cockroachTopGoalPos[0]", new Vector3(-200, 250, 0) },
			{ "GameCockroach.cockroachStartPos[1]", new Vector3(0, -250, 0) }, { "GameCockroach.cockroachGoalPos[1]", new Vector3(0, 250, 0) }, { "GameCockroach.cockroachTopGoalPos[1]", new Vector3(0, 250, 0) },
			{ "GameCockroach.cockroachStartPos[2]", new Vector3(200, -250, 0) }, { "GameCockroach.cockroachGoalPos[2]", new Vector3(200, 250, 0) }, { "GameCockroach.cockroachTopGoalPos[2]", new Vector3(200, 250, 0) },
			// The cups' slots 0-2, then the midpoints of their moves (0-1, 0-2, 1-2 above; 1-0, 2-0, 2-1 below).
			{ "GameCups.cupsPos[0]", new Vector3(-250, 0, 0) }, { "GameCups.cupsPos[1]", new Vector3(0, 0, 0) }, { "GameCups.cupsPos[2]", new Vector3(250, 0, 0) },
			{ "GameCups.cupsPos[3]", new Vector3(-125, 80, 0) }, { "GameCups.cupsPos[4]", new Vector3(0, 120, 0) }, { "GameCups.cupsPos[5]", new Vector3(125, 80, 0) },
			{ "GameCups.cupsPos[6]", new Vector3(-125, -80, 0) }, { "GameCups.cupsPos[7]", new Vector3(0, -120, 0) }, { "GameCups.cupsPos[8]", new Vector3(125, -80, 0) },
			{ "GameCups.coinsPos[0]", new Vector3(-250, -60, 0) }, { "GameCups.coinsPos[1]", new Vector3(0, -60, 0) }, { "GameCups.coinsPos[2]", new Vector3(250, -60, 0) },
			// The bomb's dead line, where both fuses end.
			{ "deadLine", new Vector3(0, -150, 0) },
			// The UFOs wait right of the screen and fly across above the truck.
			{ "GameGlimpseMan.spriteUFO", new Vector3(650, 150, 0) },
			// The pointer of the bone's lean gauge, low on the screen.
			{ "GameBalance.ImgPointer", new Vector3(0, -250, 0) },
			// The keeper stands where the balls are caught (y 240-310); the spare balls wait off the field.
			{ "GameFootball.goalkeeper", new Vector3(0, 275, 0) }, { "GameFootball.ballsReserved", new Vector3(-615, 71, 0) },
			// The spotlights hang high above the slots (their beams reach the coins' row).
			{ "GameCups.ImgLight[0]", new Vector3(-250, 1100, 0) }, { "GameCups.ImgLight[1]", new Vector3(0, 1100, 0) }, { "GameCups.ImgLight[2]", new Vector3(250, 1100, 0) },
			{ "GameMath.startPos", new Vector3(600, 0, 0) }, { "GameMath.endPos", new Vector3(-600, 0, 0) },
			{ "GameMath.formulaGrp1", new Vector3(600, 0, 0) }, { "GameMath.formulaGrp2", new Vector3(600, 0, 0) },
			{ "GameWhackAMole.startPos[0]", new Vector3(-250, -80, 0) }, { "GameWhackAMole.startPos[1]", new Vector3(0, -80, 0) }, { "GameWhackAMole.startPos[2]", new Vector3(250, -80, 0) },
			{ "GameWhackAMole.appearPos[0]", new Vector3(-250, 20, 0) }, { "GameWhackAMole.appearPos[1]", new Vector3(0, 20, 0) }, { "GameWhackAMole.appearPos[2]", new Vector3(250, 20, 0) },
			{ "GameSausage_Stick.sausageStartPos", new Vector3(0, 400, 0) }, { "GameSausage_Stick.sausageEndPos", new Vector3(0, -400, 0) },
			{ "GameSausage_Stick.canClickStartPos", new Vector3(0, 100, 0) }, { "GameSausage_Stick.canClickEndPos", new Vector3(0, -100, 0) },
			// The notes' lanes start at the line's height; their list starts above the screen.
			{ "GameMusic_Tap.posRed", new Vector3(-200, 0, 0) }, { "GameMusic_Tap.posBlue", new Vector3(200, 0, 0) },
			{ "GameMusic_Tap.patternsList", new Vector3(0, 400, 0) },
			// The ladder's step bases (its points: WithLadder).
			{ "GameGhostLeg.Step", new Vector3(0, 32, 0) }, { "GameGhostLeg.Step[9]", new Vector3(0, -188, 0) },
			{ "GameGhostLeg.startPos[0]", new Vector3(-150, 300, 0) }, { "GameGhostLeg.startPos[1]", new Vector3(0, 300, 0) }, { "GameGhostLeg.startPos[2]", new Vector3(150, 300, 0) },
			{ "GameGhostLeg.endPos[0]", new Vector3(-150, -300, 0) }, { "GameGhostLeg.endPos[1]", new Vector3(0, -300, 0) }, { "GameGhostLeg.endPos[2]", new Vector3(150, -300, 0) },
			{ "GameBoxClear.startPos[0]", new Vector3(-200, 300, 0) }, { "GameBoxClear.startPos[1]", new Vector3(0, 300, 0) }, { "GameBoxClear.startPos[2]", new Vector3(200, 300, 0) },
			{ "GameFindDifferences.GrpPicA", new Vector3(-240, 0, 0) }, { "GameFindDifferences.GrpPicB", new Vector3(240, 0, 0) },
			// The memory cards, four by four.
			{ "GameNeurasthenia.cardPos[0]", new Vector3(-225, 225, 0) }, { "GameNeurasthenia.cardPos[1]", new Vector3(-75, 225, 0) }, { "GameNeurasthenia.cardPos[2]", new Vector3(75, 225, 0) }, { "GameNeurasthenia.cardPos[3]", new Vector3(225, 225, 0) },
			{ "GameNeurasthenia.cardPos[4]", new Vector3(-225, 75, 0) }, { "GameNeurasthenia.cardPos[5]", new Vector3(-75, 75, 0) }, { "GameNeurasthenia.cardPos[6]", new Vector3(75, 75, 0) }, { "GameNeurasthenia.cardPos[7]", new Vector3(225, 75, 0) },
			{ "GameNeurasthenia.cardPos[8]", new Vector3(-225, -75, 0) }, { "GameNeurasthenia.cardPos[9]", new Vector3(-75, -75, 0) }, { "GameNeurasthenia.cardPos[10]", new Vector3(75, -75, 0) }, { "GameNeurasthenia.cardPos[11]", new Vector3(225, -75, 0) },
			{ "GameNeurasthenia.cardPos[12]", new Vector3(-225, -225, 0) }, { "GameNeurasthenia.cardPos[13]", new Vector3(-75, -225, 0) }, { "GameNeurasthenia.cardPos[14]", new Vector3(75, -225, 0) }, { "GameNeurasthenia.cardPos[15]", new Vector3(225, -225, 0) },
		});

		// The ladder: three columns and ten steps, Step0 at the top. The game stacks each step on the one
		// below it (40 apart on this screen, from the step bases in Positions); a step's left, middle and right
		// points lie level with it, and its rung sits at the left or middle point.
		static Dictionary<string, Vector3> WithLadder(Dictionary<string, Vector3> positions)
		{
			for (int i = 0; i < 10; i++)
			{
				positions["GameGhostLeg.StepLeft[" + i + "]"] = new Vector3(-150, 180 - 40 * i, 0);
				positions["GameGhostLeg.StepMid[" + i + "]"] = new Vector3(0, 180 - 40 * i, 0);
				positions["GameGhostLeg.StepRight[" + i + "]"] = new Vector3(150, 180 - 40 * i, 0);
			}
			return positions;
		}

		public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>
		{
			{ "GameSushi.ImgSushi", "clone" },
			{ "GameGlimpseMan.spriteUFO", "tween" },
			{ "GameMonalisa.prefab_pic", "clone" }, { "GameEmoji.prefabEmoji", "clone" }, { "GameColor.PrefabsWord", "clone" },
			{ "GameShootCan.ImgCan", "clone" }, { "GameShootCan.ImgHole", "clone" }, { "GameSaveMoney.SpriteMoneyPrefab", "clone" },
			{ "GameWhackAMole.prefabMiss", "clone" }, { "GameNose.prefabHair", "clone" }, { "GameCups.SpriteCup", "tween" },
			{ "GameEyetest.eyetestPrefab", "clone" }, { "GameEyetest.degreePrefab", "clone" }, { "GameHamburger.burgerLayerPrefab", "clone" },
			{ "GameMusic_Tap.redPrefab", "clone" }, { "GameMusic_Tap.greenPrefab", "clone" }, { "GameMusic_Tap.bluePrefab", "clone" },
			{ "GameGhostLeg.prefabcommonLine", "clone" }, { "GameFindDifferences.prefabMark", "clone" }, { "GameBoxClear.prefabBox", "clone" }, { "GameNeurasthenia.perfabCard", "clone" }, { "GameNeurasthenia.perfabParticle", "clone" },
			{ "GUIArcade.prefabBubble", "clone" },
		};

		/// <summary>Placeholders that carry a trigger collider, and scene objects (by name) whose collider is one.</summary>
		public static readonly HashSet<string> Triggers = new HashSet<string>
		{
			"GameBombBurning.fires", "Top", "GameMusic_Tap", "posBlackLine",
			"GUIArcade.windFront", "GUIArcade.windBack", "GUIArcade.windLeft", "GUIArcade.windRight", "GUIArcade.windMid",
			"GUIArcade/exit_trigger", "GUIArcade/timeScale_trigger",
		};

		/// <summary>
		/// Placeholders (or root objects, by name, or a placeholder's children, "Class.field/name") that
		/// the code hit-tests by raycast: a box collider of this size.
		/// </summary>
		public static readonly Dictionary<string, Vector3> Colliders = new Dictionary<string, Vector3>
		{
			{ "BtnSlide", new Vector3(600, 300, 1) },
			// A stage page takes taps over the whole screen.
			{ "GUIStageSelection.pageEasy", new Vector3(960, 640, 1) }, { "GUIStageSelection.pageNormal", new Vector3(960, 640, 1) },
			{ "GUIStageSelection.pageHard", new Vector3(960, 640, 1) }, { "GUIStageSelection.pageInsane", new Vector3(960, 640, 1) },
			{ "GameNeurasthenia.perfabCard", new Vector3(100, 140, 1) },
			{ "GameFindDifferences.UITexturePicA", new Vector3(400, 400, 1) }, { "GameFindDifferences.UITexturePicB", new Vector3(400, 400, 1) },
			{ "GameFindDifferences.prefabMark/Mark", new Vector3(80, 80, 1) },
			{ "GameFootball.btnSlide", new Vector3(960, 640, 1) }, { "GameTissue.ImgTissueDragPart", new Vector3(1, 400, 1) },
		};

		/// <summary>Scripts that a placeholder (or prefab) carries besides its field's type.</summary>
		public static readonly Dictionary<string, Type> Components = new Dictionary<string, Type>
		{
			{ "GUIGlobalLeaderBoard.stageListSpringPanel", typeof(UIDraggablePanel) }, { "GUIGlobalLeaderBoard.GUIGridStageUIGrid", typeof(UICenterOnChild) },
			{ "GUIStageSelection.list", typeof(UIDraggablePanel) }, { "GUIStageSelection.uiGridGUIGridMenu", typeof(UICenterOnChild) },
			{ "GUIStageSelection.ImgGoalBar", typeof(UISprite) },
			{ "GameWhackAMole.prefabMiss", typeof(WAM_Miss) }, { "GameNose.prefabHair", typeof(NoseHair) },
			{ "GameNeurasthenia.perfabCard", typeof(NU_card) }, { "GameFindDifferences.prefabMark", typeof(FD_TotalMark) },
			{ "GameBoxClear.prefabBox", typeof(BC_Box) },
			{ "MT_BlackLine.ImgCrossRed", typeof(UISprite) }, { "MT_BlackLine.ImgCrossGreen", typeof(UISprite) }, { "MT_BlackLine.ImgCrossBlue", typeof(UISprite) },
			{ "GUIArcade.prefabBubble", typeof(GUIArcade_bubble) }, { "GameShootCan.ImgHole", typeof(SC_Hole) },
		};

		/// <summary>
		/// Placeholders nested as in the scene: the path under the field's owner; the objects on the
		/// way are made when missing, and fields with one path share its object.
		/// </summary>
		public static readonly Dictionary<string, string> Paths = WithStagePages(new Dictionary<string, string>
		{
			// The leaderboard's stage list: a draggable list holding a grid of stage icons.
			{ "GUIGlobalLeaderBoard.stageListSpringPanel", "StageList" }, { "GUIGlobalLeaderBoard.GUIGridStageUIGrid", "StageList/Grid" },
			// The stage pages: a draggable list holding a grid whose children are the pages.
			{ "GUIStageSelection.list", "List" }, { "GUIStageSelection.springPanelList", "List" }, { "GUIStageSelection.uiGridGUIGridMenu", "List/Grid" },
			{ "GUIStageSelection.pageEasy", "List/Grid/Page1" }, { "GUIStageSelection.pageNormal", "List/Grid/Page2" },
			{ "GUIStageSelection.pageHard", "List/Grid/Page3" }, { "GUIStageSelection.pageInsane", "List/Grid/Page4" },
			{ "GUIStageDescription.txt_targetPts", "arcadeTarget/txt_targetPts" },
			// The fail boy stands in the fail picture; the arcade mode's life icons in their group.
			{ "GUIResult.objFailBoy", "objFail/objFailBoy" }, { "GUIResult.imgFailBG", "objFail/imgFailBG" }, { "GUIResult.arcadeLife", "arcadeLifeGrp/arcadeLife" },
			{ "GameTissue.ImgTissueDragPart", "ImgTissue_drag-part" },
			// The keeper's picture moves with the keeper.
			{ "GameFootball.imgGoalkeeper", "goalkeeper/imgGoalkeeper" },
			// The notes are told apart by their prefabs' names; the judge line reports to the game.
			{ "GameMusic_Tap.redPrefab", "mt_red" }, { "GameMusic_Tap.greenPrefab", "mt_green" }, { "GameMusic_Tap.bluePrefab", "mt_blue" },
			{ "MT_BlackLine.mainGameScriptTarget", "GameMusic_Tap" }, { "GameNeurasthenia.perfabCard", "NU_card" },
			// The notes' list moves in the lanes' panel.
			{ "GameMusic_Tap.patternsList", "Lanes/patternsList" },
			{ "GameFindDifferences.UITexturePicA", "GrpPicA/PicBG" }, { "GameFindDifferences.UITexturePicB", "GrpPicB/PicBG" },
			// The arcade machine's bubble prefab, whose clones the exit trigger knows by name.
			{ "GUIArcade.prefabBubble", "stage_bubble" },
		});

		// Stage button i stands on its page, Page1 to Page4, six a page.
		static Dictionary<string, string> WithStagePages(Dictionary<string, string> paths)
		{
			for (int i = 0; i < 24; i++) paths["GUIStageSelection.buttonList[" + i + "]"] = "List/Grid/Page" + (i / 6 + 1) + "/buttonList" + i;
			return paths;
		}

		/// <summary>
		/// Children that each placeholder of a field carries, in order: "name:Type[+Type]", then
		/// optionally ":x,y,z" (its position) and ":field=value,..." (its first script's values).
		/// </summary>
		public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
		{
			{ "GUIGlobalLeaderBoard.GUIGridStageUIGrid", StageIcons() },
			// A stage button's sprites: icon, cover, grade, two stars, unlock badge, new mark.
			{ "GUIStageSelection.buttonList", new[] { "icon:UISprite", "cover:UISprite", "grade:UISprite", "star1:UISprite", "star2:UISprite", "unlock:UISprite", "new:UISprite" } },
			// A picture's five differences, just in front of it.
			{ "GameFindDifferences.prefabMark", new[] { "Mark:FD_Mark+BoxCollider:-120,120,-1:id=0", "Mark:FD_Mark+BoxCollider:120,120,-1:id=1",
				"Mark:FD_Mark+BoxCollider:0,0,-1:id=2", "Mark:FD_Mark+BoxCollider:-120,-120,-1:id=3", "Mark:FD_Mark+BoxCollider:120,-120,-1:id=4" } },
			// A spotlight's beam, which swings with it.
			{ "GameCups.ImgLight", new[] { "beam:UITexture:0,-1160,0" } },
			// A friend's row on the result leaderboard: name, score, rank and photo.
			{ "GUIResultLeaderboard.rankItemPrefab", new[] { "LblName:UILabel", "LblScore:UILabel", "LblRank:UILabel", "Photo:UITexture" } },
		};

		/// <summary>Values the scene gives a placeholder's script, or a root object's first script by the object's name ("field=value").</summary>
		public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
		{
			// A stage button's frame, which a tap must fall in.
			{ "GUIStageSelection", "frameSize=200 160" }, { "GUIStageSelection.uiGridGUIGridMenu", "cellWidth=960" },
			{ "GameDice.dice[1]", "dice_id=1" }, { "GameDice.dice[2]", "dice_id=2" },
			// The ghost's moves end in the game's next step.
			{ "GameGhostLeg.ImgGhost", "callWhenFinished=nextStep,eventReceiver=.." }, { "NU_card.tweenP", "callWhenFinished=flipFinish,eventReceiver=..,duration=0.5" },
		};

		/// <summary>Placeholders (by index in an array) that the scene names after what they show rather than after their field.</summary>
		public static readonly Dictionary<string, Func<int, string>> Names = new Dictionary<string, Func<int, string>>
		{
			// The die model's faces by material slot, and the faces that are painted over them (1 to 15).
			{ "GameDice.dice_Material", i => "face" + "162354"[i] }, { "GameDice.dice_Face", i => "face" + (i + 1) },
		};

		/// <summary>Models whose material slots are their faces: each slot's outward normal on the model (the viewer looks along +z).</summary>
		public static readonly Dictionary<string, Vector3[]> Faces = new Dictionary<string, Vector3[]>
		{
			// A die's faces of 1, 6, 2, 3, 5 and 4, opposite faces adding up to seven.
			{ "GameDice.dice", new[] { Vector3.back, Vector3.forward, Vector3.left, Vector3.down, Vector3.right, Vector3.up } },
			// A card's picture is on its front.
			{ "GameNeurasthenia.perfabCard", new[] { Vector3.back } },
		};

		/// <summary>What else the scene gives a field's placeholder (with its index in an array), where the tables above cannot say it.</summary>
		public static readonly Dictionary<string, Action<GameObject, int>> Setups = new Dictionary<string, Action<GameObject, int>>
		{
			// A fire burns along its fuse, from the left or the right, to the dead line in 10 s once lit.
			{ "GameBombBurning.fires", (go, i) =>
				{
					TweenPosition fuse = go.AddComponent<TweenPosition>();
					fuse.from = new Vector3(i == 0 ? -400 : 400, -150, 0);
					fuse.to = Positions["deadLine"];
					fuse.duration = 10;
					fuse.ignoreTimeScale = false;
					fuse.enabled = false;
				} },
			// The result dial's grade words, F to S.
			{ "GUIResult.word", (go, i) => go.AddComponent<UISprite>().spriteName = "score_" + ((Grade)i).ToString().ToLower() },
			// UFO i looks as the button showing "et_i".
			{ "GameGlimpseMan.spriteUFO", (go, i) => go.AddComponent<UISprite>().spriteName = "et_" + i },
			// The keeper's sprite is 100 pixels wide (its scale).
			{ "GameFootball.imgGoalkeeper", (go, i) => go.transform.localScale = new Vector3(100, 100, 1) },
			// A can waits until its shot enables it.
			{ "GameShootCan.ImgCan", (go, i) => go.AddComponent<SC_Can>().enabled = false },
			// A sushi rides the belt from right to left and is removed at its end; its sprite tells its kind.
			{ "GameSushi.ImgSushi", (go, i) =>
				{
					go.AddComponent<UISprite>().spriteName = "sushi_" + i;
					TweenPosition belt = go.AddComponent<TweenPosition>();
					belt.from = new Vector3(600, 0, 0);
					belt.to = new Vector3(-600, 0, 0);
					belt.ignoreTimeScale = false;
					belt.eventReceiver = go;
					belt.callWhenFinished = "destroy";
					go.AddComponent<GameSushiDestroy>();
				} },
			// The stage pages scroll in a panel that shows only the page on the screen.
			{ "GUIStageSelection.list", (go, i) => go.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 960, 640) },
			// A die rests at its place (pos) beside the others, left to right by its id.
			{ "DC_dice.pos", (go, i) =>
				{
					Transform die = go.transform.parent;
					go.transform.SetParent(die.parent, false);
					go.transform.localPosition = new Vector3(-200 + 200 * die.GetComponent<DC_dice>().dice_id, -50, 0);
				} },
			// An egg's clone slides from the middle to the place that the game gives its tween.
			{ "GameEmoji.prefabEmoji", (go, i) => go.AddComponent<TweenPosition>() },
			// The notes scroll down a panel that shows only what is on the screen.
			{ "GameMusic_Tap.patternsList", (go, i) => go.transform.parent.gameObject.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 960, 640) },
			// A word's sprite names it; the words follow the order of the game's colours.
			{ "GameColor.PrefabsWord", (go, i) => go.AddComponent<UISprite>().spriteName = "word_" + new[] { "white", "brown", "red", "orange", "yellow", "green", "blue", "purple" }[i] },
			// A card lies face down, as it is turned back; it turns in half a second (the game waits on its tween).
			{ "GameNeurasthenia.perfabCard", (go, i) =>
				{
					go.transform.localEulerAngles = new Vector3(0, 180, 90);
					TweenPosition turn = go.AddComponent<TweenPosition>();
					turn.enabled = false;
					turn.duration = 0.5f;
				} },
		};

		static readonly HashSet<string> Assets = new HashSet<string>
		{
			"GameSushi.ImgSushi",
			"GameShootCan.ImgCan", "GameShootCan.ImgHole",
		};

		public static string KeyFor(Type owner, string field)
		{
			for (Type t = owner; t != null; t = t.BaseType)
				if (t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
					return t.Name + "." + field;
			return owner.Name + "." + field;
		}

		public static int CountFor(string key)
		{
			int n;
			return Counts.TryGetValue(key, out n) ? n : 0;
		}

		/// <summary>Prefab fields: named so, or listed.</summary>
		public static bool IsAsset(string key, string name)
		{
			string field = key.Substring(key.IndexOf('.') + 1).ToLowerInvariant();
			return field.Contains("prefab") || field.Contains("perfab") || Assets.Contains(key);
		}
	}
}
