/*
 * Fills a 20-row leaderboard from the opponent names, scores and powers held by Battle, plus a row
 * for the player read from PlayerPrefs. The rows are built once in Awake and refreshed on every
 * enable. Each refresh sorts the scores ascending, moving each name with its score, then reads
 * rows from index 50 downward. The player's rank comes from a name match among the shown rows, or
 * from an estimate when their score is below the lowest one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRank : MonoBehaviour
{
	public GameObject battleCell;

	public Transform cellParent;

	private Text[] names;

	private Text[] integrals;

	private Text[] powers;

	public Text myRank;

	public Text myName;

	public Text myIntegral;

	public Text myPower;

	private string[] ioNames;

	private int[] ioIntegrals;

	private float[] ioPowers;

	private void Awake()
	{
		InitRank();
	}

	private void OnEnable()
	{
		ioNames = Battle.Instance.ioNames;
		ioIntegrals = Battle.Instance.ioIntegrals;
		ioPowers = Battle.Instance.ioPowers;
		UpdateRank();
	}

	private void InitRank()
	{
		names = new Text[20];
		integrals = new Text[20];
		powers = new Text[20];
		for (int i = 0; i < 20; i++)
		{
			Transform transform = Object.Instantiate(battleCell, cellParent).transform;
			names[i] = transform.Find("name").GetComponent<Text>();
			integrals[i] = transform.Find("integral").GetComponent<Text>();
			powers[i] = transform.Find("power").GetComponent<Text>();
			// Rank labels 1 to 20 are fixed per row, and only the first three rows switch on their
			// "jin", "yin" and "tong" children.
			transform.Find("rank").GetComponent<Text>().text = (i + 1).ToString();
			if (i == 0)
			{
				transform.Find("jin").gameObject.SetActive(value: true);
			}
			if (i == 1)
			{
				transform.Find("yin").gameObject.SetActive(value: true);
			}
			if (i == 2)
			{
				transform.Find("tong").gameObject.SetActive(value: true);
			}
		}
	}

	private void UpdateRank()
	{
		int num2 = PlayerPrefs.GetInt("PlayerIntegral", 200);
		myIntegral.text = num2.ToString();
		// The generated default name is shown but not stored, so it can change on each enable.
		// Random.Range gives it 5 to 9 characters.
		myName.text = PlayerPrefs.GetString("PlayerName", "Captain_" + Battle.GetRandomString(Random.Range(5, 10), true, true, true, false, ""));
		QuickSort(ioIntegrals, 0, ioIntegrals.Length - 1);
		for (int i = 0; i < 20; i++)
		{
			// Row i shows element 50 - i of the ascending arrays, so the arrays need at least 51
			// entries. With exactly 51, row 1 holds the highest score.
			integrals[i].text = ioIntegrals[50 - i].ToString();
			names[i].text = ioNames[50 - i].ToString();
			powers[i].text = Conversion.StringUnit(ioPowers[i]);
			if (names[i].text == myName.text)
			{
				myRank.text = (i + 1).ToString();
			}
		}
		// Element 31 is the score shown in row 20. A player below it gets 20 plus seven per point
		// short, so 280 against 300 gives rank 160. Otherwise myRank keeps any name match or its
		// earlier text.
		int num3 = ioIntegrals[31];
		if (num2 < num3)
		{
			myRank.text = (20 + (num3 - num2) * 7).ToString();
		}
		float curPowerReal = Progress.Instance.GetCurPowerReal();
		myPower.text = Conversion.StringUnit(curPowerReal);
	}

	private void QuickSort(int[] dataArray, int left, int right)
	{
		if (left >= right)
		{
			return;
		}
		// The pivot is the first element. Each ioNames entry moves with its score so pairs stay
		// together, and the partition leaves scores at or below the pivot on its left.
		int num = dataArray[left];
		string text = ioNames[left];
		int num2 = left;
		int num3 = right;
		while (true)
		{
			if (num2 < num3)
			{
				while (num2 < num3)
				{
					if (dataArray[num3] <= num)
					{
						break;
					}
					num3--;
				}
				if (num2 >= num3)
				{
					break;
				}
				dataArray[num2] = dataArray[num3];
				ioNames[num2] = ioNames[num3];
			}
			while (num2 < num3 && dataArray[num2] <= num)
			{
				num2++;
			}
			if (num2 >= num3)
			{
				break;
			}
			dataArray[num3] = dataArray[num2];
			ioNames[num3] = ioNames[num2];
		}
		dataArray[num2] = num;
		ioNames[num2] = text;
		QuickSort(dataArray, left, num2 - 1);
		QuickSort(dataArray, num2 + 1, right);
	}
}
