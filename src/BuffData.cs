/*
 * Holds buff parameters in two forms. BuffData2 is a serializable plain-field record with a
 * field-by-field Clone. BuffData hides each field with a property of the same name that reads and
 * writes its own container instead. Its constructor copies a BuffData2 into those containers,
 * which is how BossAttackManager turns skill buffs into BuffData for hits.
 */
using UnityEngine;

/* no lock */
[System.Serializable]
public class BuffData2 : System.ICloneable
{
	public BuffType	type = BuffType.None;	//버프타입 (defines.h)
	public float	time;					//버프시간
	public float	tick;					//틱타임 0이면 한번만 적용한다
	public float	param1;					//매개변수 (사용하지 않을꺼 같음)
	public float	param2;					//매개변수 (사용하지 않을꺼 같음)
	public bool 	maintainTag;			//대미지를 받았을 경우도 상태이상의 지속시간이 감소됨.
	
	/// <summary>
	/// Copies every field into a new BuffData2.
	/// </summary>
	public virtual object Clone()
	{
		BuffData2 buffData = new BuffData2();
		
		buffData.type = type;
		buffData.time = time;
		buffData.tick = tick;
		buffData.param1 = param1;
		buffData.param2 = param2;
		buffData.maintainTag = maintainTag;
		
		return buffData;
	}
}

/* lock */
public class BuffData : BuffData2
{
	/// <summary>
	/// Each hidden field gets its own container; type is stored as an int and cast back to
	/// BuffType.
	/// </summary>
	private A.SAEAStandardDataContainer<int>			type_ 		= new A.SAEAStandardDataContainer<int>(0);
	private A.SAEAStandardDataContainer<float>		time_ 		= new A.SAEAStandardDataContainer<float>(0.0f);
	private A.SAEAStandardDataContainer<float>		tick_ 		= new A.SAEAStandardDataContainer<float>(0.0f);
	private A.SAEAStandardDataContainer<float>		param1_ 		= new A.SAEAStandardDataContainer<float>(0.0f);
	private A.SAEAStandardDataContainer<float>		param2_ 		= new A.SAEAStandardDataContainer<float>(0.0f);
	private A.SAEAStandardDataContainer<bool>		maintainTag_ 	= new A.SAEAStandardDataContainer<bool>(false);
	
	public BuffData()
	{
	}
	
	public BuffData(BuffData2 buffdata)
	{
		type = buffdata.type;
		time = buffdata.time;
		tick = buffdata.tick;
		param1 = buffdata.param1;
		param2 = buffdata.param2;
		maintainTag = buffdata.maintainTag;
	}
	
	/// <summary>
	/// These properties use new rather than override, so code that holds a BuffData through a
	/// BuffData2 reference reads the base fields, which the constructors here leave at their
	/// defaults.
	/// </summary>
	public new BuffType type
	{
		get
		{
			return (BuffType)(type_.GetValue());
		}
		
		set
		{
			type_.SetValue((int)value);
		}
	}
	
	public new float time
	{
		get
		{
			return time_.GetValue();
		}
		
		set
		{
			time_.SetValue(value);
		}
	}
	
	public new float tick
	{
		get
		{
			return tick_.GetValue();
		}
		
		set
		{
			tick_.SetValue(value);
		}
	}
	
	public new float param1
	{
		get
		{
			return param1_.GetValue();
		}
		
		set
		{
			param1_.SetValue(value);
		}
	}

	public new float param2
	{
		get
		{
			return param2_.GetValue();
		}
		
		set
		{
			param2_.SetValue(value);
		}
	}

	public new bool maintainTag
	{
		get
		{
			return maintainTag_.GetValue();
		}
		
		set
		{
			maintainTag_.SetValue(value);
		}
	}

	/// <summary>
	/// Clone is virtual, so calling it through a BuffData2 reference still returns a BuffData
	/// carrying the container values.
	/// </summary>
	public override object Clone()
	{
		BuffData buffData = new BuffData();
		
		buffData.type = type;
		buffData.time = time;
		buffData.tick = tick;
		buffData.param1 = param1;
		buffData.param2 = param2;
		buffData.maintainTag = maintainTag;
		
		return buffData;
	}
}
