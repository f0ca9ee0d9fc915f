/*
 * Places forts on two rows of platforms. GenerateFort fills plantform for the player's side one
 * slot at a time, and GenerateIoFort fills all of ioPlantform for the opposing side from a score.
 * Each placed fort is a copy of a FortManager3D template at 0.9 scale with its TankMerge3D
 * component removed. GenerateIoFort also sets BattleBrickGenerate.main, which brick generation
 * reads. StartShoot and StopShoot set flags on the first ShootBall3D under each platform, and
 * ClearFort removes everything placed.
 */
using UnityEngine;

public class BattleFort : MonoBehaviour
{
	public Transform[] plantform;

	public Transform[] ioPlantform;

	private static BattleFort instance;

	public static BattleFort Instance => instance;

	private void Awake()
	{
		instance = this;
	}

	public GameObject GenerateFort(int index, int fortLv)
	{
		// Level -1 marks an empty slot; levels start at 1, which maps to forts index 0.
		if (fortLv == -1)
		{
			return null;
		}
		GameObject gameObject = Object.Instantiate(FortManager3D.Instance.forts[fortLv - 1].gameObject);
		gameObject.transform.SetParent(plantform[index]);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one * 0.9f;
		gameObject.GetComponent<TankController>().BattleAim();
		Object.Destroy(gameObject.GetComponent<TankMerge3D>());
		return gameObject;
	}

	public void GenerateIoFort(int integral)
	{
		if (integral < 200)
		{
			integral = 200;
		}
		// Scores under 200 count as 200. The lead level is 10 plus one per 50 points, and other is
		// the level total shared by the remaining four. For example, 450 gives lead 15 and total
		// 35.
		int num = (integral - 200) / 50 + 10;
		BattleBrickGenerate.Instance.main = num;
		int other = integral / 10 - 10;
		// The lead fort goes to a random slot from 0 to 4 of ioPlantform.
		int num2 = Random.Range(0, 5);
		GameObject gameObject = Object.Instantiate(FortManager3D.Instance.forts[num - 1].gameObject);
		gameObject.transform.SetParent(ioPlantform[num2]);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one * 0.9f;
		gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		gameObject.GetComponent<TankController>().IOBattleAim();
		Object.Destroy(gameObject.GetComponent<TankMerge3D>());
		// Redrawing ends only while other is below four times the lead level; from there the four are at the lead level.
		int[] group = other < num * 4 ? GetGroup(other) : new int[] { num, num, num, num };
		bool flag = false;
		while (!flag)
		{
			flag = true;
			for (int i = 0; i < group.Length; i++)
			{
				if (group[i] > num)
				{
					flag = false;
					group = GetGroup(other);
					break;
				}
			}
		}
		int num3 = 0;
		// The group values fill the four slots other than the lead's, in order. A value of 0
		// leaves its slot empty but still uses up that value.
		for (int j = 0; j < 5; j++)
		{
			if (j == num2)
			{
				continue;
			}
			if (group[num3] - 1 == -1)
			{
				num3++;
				continue;
			}
			GameObject gameObject2 = Object.Instantiate(FortManager3D.Instance.forts[group[num3] - 1].gameObject);
			gameObject2.transform.SetParent(ioPlantform[j]);
			gameObject2.transform.localPosition = Vector3.zero;
			gameObject2.transform.localScale = Vector3.one * 0.9f;
			gameObject2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			gameObject2.GetComponent<TankController>().IOBattleAim();
			Object.Destroy(gameObject2.GetComponent<TankMerge3D>());
			num3++;
		}
	}

	private int[] GetGroup(int other)
	{
		// Splits other into four non-negative parts that add up to other, using sorted random cut
		// points and the gaps between them. The last part runs from the third cut to other, so it
		// is at least 1. With other 35 and sorted values starting 5, 12, 30, the parts are 5, 7,
		// 18 and 5.
		int[] array = new int[4];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = Random.Range(0, other);
		}
		array = EasySort(array);
		int[] array2 = new int[4];
		for (int j = 0; j < 4; j++)
		{
			if (j == 0)
			{
				array2[j] = array[j];
				continue;
			}
			if (j == 3)
			{
				array2[j] = other - array[j - 1];
				continue;
			}
			array2[j] = array[j] - array[j - 1];
		}
		return array2;
	}

	public void ClearFort()
	{
		for (int i = 0; i < plantform.Length; i++)
		{
			// Object.Destroy takes effect later in the frame, so childCount stays fixed during the
			// loop and every child is visited.
			for (int j = 0; j < plantform[i].childCount; j++)
			{
				Object.Destroy(plantform[i].GetChild(j).gameObject);
			}
		}
		for (int k = 0; k < ioPlantform.Length; k++)
		{
			for (int l = 0; l < ioPlantform[k].childCount; l++)
			{
				Object.Destroy(ioPlantform[k].GetChild(l).gameObject);
			}
		}
	}

	private int[] EasySort(int[] arr)
	{
		// This is an ascending bubble sort done in place; the returned array is the one passed in.
		for (int i = 0; i < arr.Length - 1; i++)
		{
			for (int j = 0; j < arr.Length - 1 - i; j++)
			{
				if (arr[j] > arr[j + 1])
				{
					int num = arr[j + 1];
					arr[j + 1] = arr[j];
					arr[j] = num;
				}
			}
		}
		return arr;
	}

	public void StartShoot()
	{
		for (int i = 0; i < plantform.Length; i++)
		{
			// Only the first ShootBall3D under each platform is changed, and empty platforms are
			// skipped. Own forts get ownFort set, but not shootSwitch.
			ShootBall3D componentInChildren = plantform[i].GetComponentInChildren<ShootBall3D>();
			if ((bool)componentInChildren)
			{
				componentInChildren.ownFort = true;
			}
		}
		for (int j = 0; j < ioPlantform.Length; j++)
		{
			ShootBall3D componentInChildren2 = ioPlantform[j].GetComponentInChildren<ShootBall3D>();
			if ((bool)componentInChildren2)
			{
				componentInChildren2.shootSwitch = true;
				componentInChildren2.ownFort = false;
			}
		}
	}

	public void StopShoot()
	{
		// Only the opposing forts are switched off; forts on plantform are left as they are.
		for (int i = 0; i < ioPlantform.Length; i++)
		{
			ShootBall3D componentInChildren = ioPlantform[i].GetComponentInChildren<ShootBall3D>();
			if ((bool)componentInChildren)
			{
				componentInChildren.shootSwitch = false;
			}
		}
	}
}
