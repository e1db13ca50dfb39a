/// <summary>
/// Config records filled by GameData from the tables of Archery_config.sqlite.
/// </summary>
public class LevelConfig
{
	public int id;
	public double WindMin;
	public double WindMax;
	public int ArrowNum;
	public int TaskOneScore;
	public int TaskTwoScore;
	public int TaskThreeScore;
	/// <summary>
	/// Target speed in hundredths of a unit per second.
	/// </summary>
	public int MoveSpeed;
	/// <summary>
	/// Target mode, mapped to a prefab by GameConfig.GetJianBa.
	/// </summary>
	public int JianbaMode;
	public float JianBaDistance;
	public string Tip;
	public double HSpeed;
}

public class BowConfig
{
	public int id;
	public string Name;
	public double Power;
	public int Price;
	public string Desc;
}

public class ArrowConfig
{
	public int id;
	public string Name;
	public double Defend;
	public int Price;
	public string Desc;
}

public class HeroConfig
{
	public int id;
	public string name;
	public int price;
}

public class SignConfig
{
	public int day;
	public bool sign;
	public int coin;
}

public class MissionConfig
{
	public int id;
	public string name;
	public string desc;
	public int reward;
	/// <summary>
	/// Duration in seconds.
	/// </summary>
	public int time;
}

public class ComConfig
{
}

public class QuiverConfig
{
}
