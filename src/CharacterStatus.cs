/*
 * Holds a character's combat stats and works out their effective values on every read. Setters
 * store raw values in A containers. Getters combine those values with buff parameters from the
 * AI's buff manager. For mobs, they also apply game-config rates for the boss type and game mode,
 * plus the level's power-up rate. The AI component is found lazily on the same GameObject and
 * cached in ai_.
 */
using UnityEngine;

public class CharacterStatus : MonoBehaviour 
{   

    public int level = 0;
    /// <summary>
    /// Cached AI on this GameObject, filled on first use by the getters and buff helpers.
    /// </summary>
    private AI ai_;

    A.SAEAStandardDataContainer<int> hp_ = new A.SAEAStandardDataContainer<int>(0);
    public int hp
    {
        set
        {
            hp_.SetValue(value);
        }

        get
        {
            return hp_.GetValue();
        }
    }

    A.SAEAStandardDataContainer<int> atk_ = new A.SAEAStandardDataContainer<int>(0);
    public int atk
    {
        set
        {
            atk_.SetValue(value);
        }

        // Buff params are fractions of the raw value. Example: raw 100 with Debuff_All 0.2,
        // Buff_Atk 0.5 and Debuff_Atk 0.1 gives 100 - 20 + 50 - 10 = 120. A mob with a config atk
        // rate of 1.5 and power-up 0.2 then gets round(120 * 1.5 * 1.2) = 216.
        get
        {
            if (null == ai_)
            {
                ai_ = GetComponent<AI>() as AI;
            }
            
            float debuffAll = atk_.GetValue() * GetBuffParam(BuffType.Debuff_All);
            float buffAtk = atk_.GetValue() * (GetBuffParam(BuffType.Buff_Atk) + GetBuffParam(BuffType.Boss_Fury));
            float debuffAtk = atk_.GetValue() * GetBuffParam(BuffType.Debuff_Atk);
			float itemRate = 0f;
			float mobRate = 1.0f;
            float powerUpRate = 1.0f;
            if (ai_.IsMob())
            {
                sStatusRate rate = GameConfig.ins.GetClearScoreData(ai_.data.bossType, SharedData.GetGameMode());
                mobRate *= rate.atk;
                powerUpRate += LevelManager.instance.GetPowerUpRate();
            }
            return Mathf.RoundToInt((atk_.GetValue() - debuffAll + buffAtk - debuffAtk + itemRate) * mobRate * powerUpRate);
        }
    }

    A.SAEAStandardDataContainer<int> def_ = new A.SAEAStandardDataContainer<int>(0);
    public int def
    {
        set
        {
            def_.SetValue(value);
        }

        get
        {
            if (null == ai_)
            {
                ai_ = GetComponent<AI>() as AI;
            }
            
            float debuffAll = def_.GetValue() * GetBuffParam(BuffType.Debuff_All);
            float buffdef = def_.GetValue() * (GetBuffParam(BuffType.Buff_Def) + GetBuffParam(BuffType.SuperArmor));
            // SuperArmor adds to defence while Holic subtracts from it, both as fractions of the
            // raw value.
            float debuffdef = def_.GetValue() * (GetBuffParam(BuffType.Debuff_Def) + GetBuffParam(BuffType.Holic));
			float mobRate = 1.0f;
            float powerUpRate = 1.0f;
            if (ai_.IsMob())
            {
                sStatusRate rate = GameConfig.ins.GetClearScoreData(ai_.data.bossType, SharedData.GetGameMode());
                mobRate *= rate.def;
                powerUpRate += LevelManager.instance.GetPowerUpRate();
            }
            return Mathf.RoundToInt((def_.GetValue() - debuffAll + buffdef - debuffdef) * mobRate * powerUpRate);
        }
    }

    A.SAEAStandardDataContainer<float> atk_speed_ = new A.SAEAStandardDataContainer<float>(1.0f);
    public float atk_speed
    {
        set
        {
            atk_speed_.SetValue(value);
        }

        // No mob or power-up scaling applies here, and no clamp is applied to the result.
        get
        {           
            // Buff_Speed and Debuff_Speed contribute their second parameter here, unlike
            // move_speed, which reads their first.
            float buffAtkSpeed = atk_speed_.GetValue() * (GetBuffParam(BuffType.Buff_AtkSpeed) + GetBuffParam(BuffType.Boss_Fury) + GetBuffParam(BuffType.Buff_Speed, 2));
            float debuffAtkSpeed = atk_speed_.GetValue() * (GetBuffParam(BuffType.Debuff_AtkSpeed) + GetBuffParam(BuffType.Debuff_Speed, 2));

            float itemRate = 0f;
            return atk_speed_.GetValue() + buffAtkSpeed - debuffAtkSpeed + itemRate;
        }
    }

    public float atk_delay = 0f;
    
    A.SAEAStandardDataContainer<float> move_speed_ = new A.SAEAStandardDataContainer<float>(1.0f);
    public float move_speed
    {
        set
        {
            move_speed_.SetValue(value);  
        }

        get
        {
            float buffMov = move_speed_.GetValue() * (GetBuffParam(BuffType.Buff_MoveSpeed) + GetBuffParam(BuffType.Buff_Speed));
            float debuffMov = move_speed_.GetValue() * (GetBuffParam(BuffType.Debuff_MoveSpeed) + GetBuffParam(BuffType.Debuff_Speed));

            // Example: raw 1.0 with Debuff_MoveSpeed 0.7 and Debuff_Speed 0.5 gives 1.0 - 1.2 =
            // -0.2, which the next line clamps to 0.
            float ret = move_speed_.GetValue() + buffMov - debuffMov;
			if (ret < 0f) ret = 0f; // 이속 감소에 따라 음수가 되지 않도록 한다.
            return ret;
        }
    }

    A.SAEAStandardDataContainer<int> maxhp_ = new A.SAEAStandardDataContainer<int>(0);
    public int maxhp
    {
        set
        {
            maxhp_.SetValue(value);
        }
        
        // Only mob scaling applies; buffs never change max HP.
        get
        {
			if (null == ai_)
			{
				ai_ = GetComponent<AI>() as AI;
			}
			
			float mobRate = 1.0f;
            if (ai_.IsMob())
            {
                sStatusRate rate = GameConfig.ins.GetClearScoreData(ai_.data.bossType, SharedData.GetGameMode());
                mobRate *= rate.hp;
            }
            return Mathf.RoundToInt(maxhp_.GetValue() * mobRate);
        }
    }

    A.SAEAStandardDataContainer<float> critical_ = new A.SAEAStandardDataContainer<float>(0.0f);
    public float critical
    {
        set
        {
            critical_.SetValue(value);
        }

        get
        {
            // BloodLust overrides the stored value with 100 while the buff is active.
            if (IsBuffExist(BuffType.BloodLust))
                return 100.0f;
            
            return critical_.GetValue();
        }
    }

    A.SAEAStandardDataContainer<float> criticalDamage_ = new A.SAEAStandardDataContainer<float>(0.0f);
    public float criticalDamage
    {
        set
        {
            criticalDamage_.SetValue(value);
        }

        get
        {
            return criticalDamage_.GetValue();
        }
    }
    
    /// <summary>
    /// Returns param1 when param is 1 and param2 for any other value. A missing buff manager or an
    /// absent buff yields 0, so callers can add the result without checking.
    /// </summary>
    float GetBuffParam(BuffType buffType, int param=1)
    {
        if (null == ai_)
            ai_ = GetComponent<AI>() as AI;

        if (ai_._buffManager != null)
        {
            BuffData buff = ai_._buffManager.GetBuffData(buffType);
            if (buff == null)
                return 0f;

            if (param == 1)
                return buff.param1;
            else
                return buff.param2;
        }            
        else
            return 0f;
    }

    /// <summary>
    /// False when the AI has no buff manager.
    /// </summary>
    bool IsBuffExist(BuffType buffType)
    {
        if (null == ai_)
            ai_ = GetComponent<AI>() as AI;

        if (ai_._buffManager != null)
        {          
            return (ai_._buffManager.IsExist(buffType));
        }
        else
            return false;
    }
}
