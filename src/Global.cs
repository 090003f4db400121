/// <summary>
/// Game-wide state: the local player, the protocol's verification codes, the server's misc settings and the level
/// manager.
/// </summary>
public class Global
{
	private static Global _instance;

	public static Global Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Global();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The saved player, or a new one on first start.
	/// </summary>
	public Player LocalPlayer;

	/// <summary>
	/// 传输验证码, stamped into every request.
	/// </summary>
	public string GameTCode = string.Empty;

	/// <summary>
	/// 数据验证码, stamped into every request.
	/// </summary>
	public string GameVCode = string.Empty;

	/// <summary>
	/// Settings the server sends; CurrentBuyCurrencyMulti is refreshed before each currency purchase.
	/// </summary>
	public Gun.MessagePack.GunMiscData LocalMisc = new Gun.MessagePack.GunMiscData();

	public bool hasShowMessage;

	public LevelCMgr levelManager = new LevelCMgr();

	private Global()
	{
		LocalPlayer = Player.Load() ?? new Player();
	}
}
