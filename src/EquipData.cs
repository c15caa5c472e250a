/*
 * Holds equipment and set-bonus data, each with up to two abilities whose values sit in containers
 * read through GetValue and written through SetValue. desc turns the abilities into localized
 * text, and EquipData adds the icon path, icon loading and weapon or armor checks.
 */
using UnityEngine;
using System.Collections.Generic;


public class EquipData
{
	public int id;
	public string icon;
	public int cate1;
	public int cate2;
	public int grade;
	public int price;
	
	public EquipAbilityType type1;
	public EquipAbilityType type2;
	
    /// <summary>
    /// value1 and value2 read and write through these containers, and the setters keep no use of
    /// the bool that SetValue returns.
    /// </summary>
    private A.SAEAStandardDataContainer<int> value1_ = new A.SAEAStandardDataContainer<int>();
    private A.SAEAStandardDataContainer<int> value2_ = new A.SAEAStandardDataContainer<int>();

    public int value1
    {
        get
        {
            return this.value1_.GetValue();
        }
        set
        {
            bool changed = this.value1_.SetValue(value);
        }

	}
    public int value2
    {
        get
        {
            return this.value2_.GetValue();
        }
        set
        {
            bool changed = this.value2_.SetValue(value);
        }
    }	
	
	string name_;
	public string name
	{
		get
		{
			return name_;
		}
		set
		{
			name_ = value;
		}
	}

	public string desc
	{
		get
		{
			string desc = string.Empty;
			
			// An ability type of 0 adds nothing. Any other type picks the format EQUIPABIL plus
			// its number and fills in its value; type1 3 with value1 10 and type2 5 with value2 2
			// give EQUIPABIL3 filled with 10, then " / ", then EQUIPABIL5 filled with 2.
			if(type1 != 0)
			{
				desc += string.Format(Localization.Localize("EQUIPABIL" + (int)type1), value1);
			}
			
			if(type2 != 0)
			{
				// With only type2 set, the text begins with the separator.
				desc += " / " + string.Format(Localization.Localize("EQUIPABIL" + (int)type2), value2);
			}

			return desc;
		}
	}
	
	public string iconpath
	{
		get
		{
			return "ui/equipIcons/" + icon + ".png";
		}
	}
	
	public Texture iconTexture
	{
		get
		{
			return AssetBundleLoader.Load(iconpath, typeof(Texture)) as Texture;
		}
	}
	
	public bool isWeapon
	{
		get
		{
			// A cate1 of 1 marks a weapon, and any other value counts as armor.
			return cate1 == 1;
		}
	}
	
	public bool isArmor
	{
		get
		{
			return isWeapon == false;
		}
	}
}

public class SetAbilData
{
	public int id;
	public string icon;
	
	public List<int> weapons = new List<int>();
	public List<int> armors = new List<int>();
	
	public EquipAbilityType type1;
	public EquipAbilityType type2;
	
    private A.SAEAStandardDataContainer<int> value1_ = new A.SAEAStandardDataContainer<int>();
    private A.SAEAStandardDataContainer<int> value2_ = new A.SAEAStandardDataContainer<int>();

    public int value1
    {
        get
        {
            return this.value1_.GetValue();
        }
        set
        {
            bool changed = this.value1_.SetValue(value);
        }

	}
    public int value2
    {
        get
        {
            return this.value2_.GetValue();
        }
        set
        {
            bool changed = this.value2_.SetValue(value);
        }
    }

	string name_;
	public string name
	{
		get
		{
			return name_;
		}
		set
		{
			name_ = value;
		}
	}

	public string desc
	{
		get
		{
			// Built the same way as EquipData.desc: types of 0 are skipped, and a second ability
			// is joined with " / ".
			string desc = string.Empty;
			
			if(type1 != 0)
			{
				desc += string.Format(Localization.Localize("EQUIPABIL" + (int)type1), value1);
			}
			
			if(type2 != 0)
			{
				desc += " / " + string.Format(Localization.Localize("EQUIPABIL" + (int)type2), value2);
			}
			
			return desc;
		}
	}
}
