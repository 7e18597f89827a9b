/*
 * Holds one leaderboard row, built either from a JSON string or from given values. Its getters
 * turn null or the text "null" into safe defaults.
 */
using SimpleJSON;

public class RankItem
{
	private string playerId = string.Empty;
	private string facebookId = string.Empty;
	private string nickname = string.Empty;
	private float score;
	private string imageUrl = string.Empty;
	
	public RankItem(string jsonDataStr)
	{
		JSONNode N = JSON.Parse(jsonDataStr);
		if(N != null)
		{
			playerId = (string)N["id"];
			facebookId = (string)N["fb_id"];
			nickname = (string)N["nickname"];
			int intScore = N["score"].AsInt;
			// The JSON score is read as an int and stored only after GameUtil converts it. The
			// other constructor stores its score as given.
			score = GameUtil.GetInstance().GetConvertedScoreFromDB(intScore);
			imageUrl = (string)N["image"];
		}
	}
	
	public RankItem(string _playerId, string _facebookId, string _nickname, float _score, string _imageUrl)
	{
		playerId = _playerId;
		facebookId = _facebookId;
		nickname = _nickname;
		score = _score;
		imageUrl = _imageUrl;
	}
	
	public string PlayerId
	{
		get
		{
			return playerId;
		}
	}
	
	public string FacebookId
	{
		get
		{
			if(facebookId == null || facebookId == "null")
			{
				return string.Empty;
			}
			return facebookId;
		}
	}
	
	public string Nickname
	{
		get
		{
			if(nickname == null || nickname == string.Empty || nickname == "null")
			{
				// With no usable nickname, the name falls back to the player id, so id 42 gives
				// "Player 42".
				return "Player " + playerId;
			}
			return nickname;
		}
	}
	
	public string ImageUrl
	{
		get
		{
			if(imageUrl == null || imageUrl == "null")
			{
				return string.Empty;
			}
			return imageUrl;
		}
	}
	
	public float Score
	{
		get
		{
			return score;
		}
	}
}
