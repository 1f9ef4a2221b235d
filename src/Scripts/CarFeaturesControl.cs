using UnityEngine;

// The upgrades of a car (levels 0..maxItemVal of 8 items, in SelectCarMenuOperations' order, 0.1 a level: the
// upgrade texts show x1..x5) and the stats they give: the car's base stats (BaseCarControl.topSpeed, acceleration,
// brake, strength, steering; 0..1) raised by the upgrades as the upgrade texts say. The number of levels bought
// is kept in PlayerPrefs per carId.
public class CarFeaturesControl
{
	public const int ENGINE = 0, NITRO = 1, TURBO = 2, DISK_CALIPER = 3, WHEEL_TIRE = 4, SUSPENSION = 5, COMPOSITE = 6, SHIELD = 7;

	// one level of an item, and the stat it gains (or loses)
	const float LEVEL = 0.1f;
	const float LEVEL_GAIN = 0.03f / LEVEL;
	const float LEVEL_LOSS = 0.01f / LEVEL;

	// price of the first level of each item, in item order; each next level costs one more such step
	static readonly int[] basePrices = { 1000, 600, 800, 500, 600, 500, 700, 800 };

	public float maxItemVal = 0.5f;

	public float engine;
	public float nitro;
	public float turbo;
	public float diskCaliper;
	public float wheelTire;
	public float suspension;
	public float composite;
	public float shield;

	BaseCarControl car;

	public CarFeaturesControl(BaseCarControl car)
	{
		this.car = car;
		engine = load(ENGINE);
		nitro = load(NITRO);
		turbo = load(TURBO);
		diskCaliper = load(DISK_CALIPER);
		wheelTire = load(WHEEL_TIRE);
		suspension = load(SUSPENSION);
		composite = load(COMPOSITE);
		shield = load(SHIELD);
	}

	// one level more of item itemIndex (0 engine .. 7 shield), saved at once
	public void inchUpgradeItem(int itemIndex)
	{
		int count = Mathf.Min(levelCount(getLevel(itemIndex)) + 1, levelCount(maxItemVal));
		float level = count * LEVEL;
		switch (itemIndex)
		{
			case ENGINE: engine = level; break;
			case NITRO: nitro = level; break;
			case TURBO: turbo = level; break;
			case DISK_CALIPER: diskCaliper = level; break;
			case WHEEL_TIRE: wheelTire = level; break;
			case SUSPENSION: suspension = level; break;
			case COMPOSITE: composite = level; break;
			case SHIELD: shield = level; break;
			default: return;
		}
		PlayerPrefs.SetInt(key(itemIndex), count);
		PlayerPrefs.Save();
	}

	public int getEnginePrice() { return getPrice(ENGINE); }
	public int getNitroPrice() { return getPrice(NITRO); }
	public int getTurboPrice() { return getPrice(TURBO); }
	public int getDiskCaliperPrice() { return getPrice(DISK_CALIPER); }
	public int getWheelTirePrice() { return getPrice(WHEEL_TIRE); }
	public int getSuspensionPrice() { return getPrice(SUSPENSION); }
	public int getCompositePrice() { return getPrice(COMPOSITE); }
	public int getShieldPrice() { return getPrice(SHIELD); }

	// engine raises top speed; body armor lowers it
	public float getTopSpeedCoef()
	{
		return Mathf.Clamp01(car.topSpeed + engine * LEVEL_GAIN - shield * LEVEL_LOSS);
	}

	// engine, turbo and weight reduction raise acceleration; body armor lowers it
	public float getAcceCoef()
	{
		return Mathf.Clamp01(car.acceleration + (engine + turbo + composite) * LEVEL_GAIN - shield * LEVEL_LOSS);
	}

	// brake discs and wheel tires shorten the brake distance
	public float getBrakeCoef()
	{
		return Mathf.Clamp01(car.brake + (diskCaliper + wheelTire) * LEVEL_GAIN);
	}

	// body armor raises strength
	public float getStrengthCoef()
	{
		return Mathf.Clamp01(car.strength + shield * LEVEL_GAIN * 2f);
	}

	// wheel tires and suspension raise handling
	public float getSteeringCoef()
	{
		return Mathf.Clamp01(car.steering + (wheelTire + suspension) * LEVEL_GAIN);
	}

	// nitro upgrades shorten the nitro charge time: 0.2 without, 1 at the last level
	public float getNitroCoef()
	{
		return Mathf.Clamp01(0.2f + 0.8f * nitro / maxItemVal);
	}

	float getLevel(int itemIndex)
	{
		switch (itemIndex)
		{
			case ENGINE: return engine;
			case NITRO: return nitro;
			case TURBO: return turbo;
			case DISK_CALIPER: return diskCaliper;
			case WHEEL_TIRE: return wheelTire;
			case SUSPENSION: return suspension;
			case COMPOSITE: return composite;
			case SHIELD: return shield;
			default: return 0;
		}
	}

	// the next level's price (the car's upgrade multiplier applies)
	int getPrice(int itemIndex)
	{
		return basePrices[itemIndex] * (levelCount(getLevel(itemIndex)) + 1) * Mathf.Max(1, car.upgrageMultiplier);
	}

	float load(int itemIndex)
	{
		return Mathf.Clamp(PlayerPrefs.GetInt(key(itemIndex), 0), 0, levelCount(maxItemVal)) * LEVEL;
	}

	static int levelCount(float level)
	{
		return Mathf.RoundToInt(level / LEVEL);
	}

	string key(int itemIndex)
	{
		return "car" + car.carId + "Upgrade" + itemIndex;
	}
}
