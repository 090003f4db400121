/*
 * Tracks the player's health, armour and the number of hostage deaths still allowed, and updates
 * the labels, animations and sounds. TakeDamage splits each hit between armour and health and
 * reports death to PlayerManager. Damage is blocked by two kinds of immunity: a timed DieHard
 * item, which swaps health for a large value and later restores it, and a short grace period after
 * each hit. Update advances both timers unless the game is paused. Start and revivePlayerLogic
 * reset the values.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour , IMortalGameObject
{
    public UILabel HealthLabel;
    public UILabel ArmourLabel;
    public UIText HostageKillLabel;
    public Animation HealthAnimation;
    public Animation ArmourAnimation;
    public float DefaultStartingHealth = 30f;
    public float DefaultStartingArmour = 0f;
    public int DefaultStartingHostageCount = 3;
    /// <summary>
    /// Share of the armour-absorbed damage kept off health: with 0.5, only half of it reaches
    /// health.
    /// </summary>
    public float damageGrabedByArmour = 0.5f;
    public KevlarItem kevlarItem;  
    public GameObject CameraControllerOwner;
    public float silentImmortalDuration = 1.5f;
    private float _armour = 0;
    private float _health;
    /// <summary>
    /// Start overwrites this with DefaultStartingHostageCount through revivePlayerLogic(true).
    /// </summary>
    private int _hostageKilledCount = 3;


    /// <summary>
    /// True while a DieHard item is active.
    /// </summary>
    public bool HasImmortal
    {
        get { return immortal != null; }
    }



    public float Health
    {
        get { return _health; }
        // Only a real change refreshes the labels and replays the animation. Code that writes
        // _health directly skips the animation.
        set
        {
            if (_health != value)
            {
                _health = value;
                UpdateLabels();
                HealthAnimation.Rewind();
                HealthAnimation.Play();


            }
        }
    }

    public float Armour
    {
        get { return _armour; }
        set
        {
            if (_armour != value)
            {
                _armour = value;
                UpdateLabels();
                ArmourAnimation.Rewind();
                ArmourAnimation.Play();
            }
        }
    }

    public bool TakeDamage(float damageValue)
    {
        // No damage is taken while a DieHard item is active or during the grace period after a
        // hit.
        if (immortal)
        {
            return false;
        }

        if (silentImmortal)
        {
            return false;
        }

        if (_health <= 0)             //Do not take damge while dead
        {
            return false;
        }

        if (damageValue <= 0f)
        {
            return false;
        }

        // Any positive damage below 1 is raised to 1.
        if (damageValue < 1f)
        {
            damageValue = 1f;
        }
        // Armour 10 and damage 25 give armourDamage 10 and healthDamage 15; health then falls by
        // 10 * 0.5 + 15 = 20. Armour 30 and damage 20 leave armour at 10 and cost 10 health.
        float armourDamage = (_armour > damageValue) ? damageValue : _armour;
        float healthDamage = (damageValue - armourDamage) ;

        _armour -= armourDamage;
        _health -= armourDamage * (1.0f - damageGrabedByArmour) + healthDamage;


        if (armourDamage > 0)
        {
            ArmourAnimation.Rewind();
            ArmourAnimation.Play();
        }
        if (healthDamage > 0)
        {
            HealthAnimation.Rewind();
            HealthAnimation.Play();
        }

        if (_armour < 0)
        {
            _armour = 0;
        }
        if (_health < 0)
        {
            _health = 0f;
        }

        UpdateLabels();

        // A hit that does not kill starts a grace period of silentImmortalDuration seconds.
        if (_health <= 0f)
        {
            PlayerDeathSound();
            PlayerManager.instance.PlayerDie();
        }
        else
        {
            PlayerHitSound();
            if (!silentImmortal)
            {
                silentImmortal = true;
                silentImmortalStart = Time.time;
            }
        }

        return true;

    }

	private AudioSource audioSource;

	public PlayerSoundSet playerSoundSet;

	public void Start()
    {
		audioSource = gameObject.GetComponent<AudioSource>();
		
		if(!audioSource)
		{
			// Adds an AudioSource when the GameObject has none, so the sound helpers always have a
			// source.
			audioSource = gameObject.AddComponent("AudioSource") as AudioSource; 
		}

		PlayerLevelStartSound();

        // Forces full health, starting armour and the starting hostage count.
        revivePlayerLogic(true);
        UpdateLabels();

        // UpdateImmortal reads this every frame, so a PlayerWeapon is expected on the same
        // GameObject.
        playerWeapon = gameObject.GetComponent<PlayerWeapon>();



    }

   
    public void Update()
    {
        if (PlayerManager.instance.paused)
            return;

        this.UpdateImmortal();
        this.UpdateSilentImmortal();
        UpdateLabels();

    }

    private DieHardItem immortal;
    private float immortalElapsed;
    /// <summary>
    /// Saved only when no DieHard is active, so a second DieHard still restores the health from
    /// before the first one.
    /// </summary>
    public float previousHealth;

    public bool ApplyDieHard(DieHardItem dieHard)
    {
        if (_health <= 0f)
        {
            return false;
        }
        if (immortal == null)
        {
            this.previousHealth = _health;
        }
        this.immortal = dieHard;
        this.immortalElapsed = 0f;
        // Health is replaced by a fixed large value while the item lasts; CancelImmortal puts
        // previousHealth back.
        _health = 666777f;
        this.UpdateLabels();
        return true;
    }


   
    PlayerWeapon playerWeapon;

    private void UpdateImmortal()
    {

        // The timer runs only while shooting is enabled and boosts are not paused. The progress
        // fraction is sent out each frame: 3 seconds of a 10-second item sends 0.3.
        if (playerWeapon.ShootingEnabled && immortal != null && !PlayerManager.instance.boostsArePaused)
        {
            this.immortalElapsed += UnityEngine.Time.deltaTime;
            Evt<float>.Dispatch(this.immortal.itemKey + "_timeUpdate", this.immortalElapsed / this.immortal.Duration);
            if (this.immortalElapsed >= this.immortal.Duration)
            {
                CancelImmortal();
            }
        }
    }

    public void CancelImmortal()
    {
            if (immortal != null)
            {
                // Any health changes made during the effect are dropped here.
                _health = this.previousHealth;
                this.UpdateLabels();
                Evt.Dispatch(this.immortal.itemKey + "_end");
                this.immortal = null;
            }
    }

    private bool silentImmortal;
    private float silentImmortalStart;

    private void UpdateSilentImmortal()
    {
        // A hit at 10.0 seconds with a 1.5-second duration ends the grace period on the first
        // frame after 11.5.
        if (silentImmortal && (Time.time > silentImmortalStart + silentImmortalDuration))
        {
            silentImmortal = false;
        }
    }

    public void ReviveHealth(float reviveValue, bool bigMedikit = false)
    {
        _health += reviveValue;
        // Healing is capped at 100, whatever getTotalHealth returns.
        if (_health > 100f)
        {
            _health = 100f;
        }

        this.UpdateLabels();

        PlayerHealedSound(bigMedikit);
    }

    public bool HostageKilled()
    {
        if (_health <= 0)                 // Already Dead, Do nothing
        {
            return false;
        }
        // Starting from 3, the first kill leaves 2 and shows the localized "ONLY 2 LEFT". The
        // third kill reaches 0 and ends the game.
        _hostageKilledCount--;
        if (_hostageKilledCount <= 0) // Hostage killed, Game Over
        {
            PlayerDeathSound();
            PlayerManager.instance.PlayerDieByHostages();
            _hostageKilledCount = 0;
            HostageKillLabel.text = string.Empty;

            return true;
        }
        HostageKillLabel.text = string.Format(Localization.Get("ONLY {0} LEFT"), _hostageKilledCount);
        return false;
    }

    public void ApplySilientImmortal()
    {
        silentImmortal = true;
        silentImmortalStart = Time.time;
    }

    public void CancelSilientImmortal()
    {
        silentImmortal = false;
    }

    private void UpdateLabels()
    {
        if (HealthLabel != null)
        {
            // Rounding up means 0.5 shows as 1, so the label reads 0 only when the value is at 0.
            string newHealth = Mathf.Ceil(_health).ToString("0");
            HealthLabel.text = newHealth;
        }
        if (ArmourLabel != null)
        {
            string newArmour = Mathf.Ceil(_armour).ToString("0");
            ArmourLabel.text = newArmour;
        }
    }

    /// <summary>
    /// Full reset through forceReset, then the revive power-ups.
    /// </summary>
    public void revivePlayer()
    {
        PlayerReviveSound();
        revivePlayerLogic(true);
		EquipmentManager.Instance.ActivateRevivePowerups();
    }
    //Revives The player
    public void revivePlayerLogic(bool forceReset = false)
    {
        // Without forceReset, only values that have reached zero are restored.
        if (_health <= 0f || forceReset)
        {
            _health = getTotalHealth();
            _armour = DefaultStartingArmour ;
        }
        if (_hostageKilledCount <= 0 || forceReset)
        {
            _hostageKilledCount = DefaultStartingHostageCount;
        }
    }

	public float getTotalHealth()
	{
        RanksDefinition.Rank rankInfo = TaskManager.GetCurrentRankInfo(); 
        float addHPRank = 0f;
        if (rankInfo != null)
        {
            addHPRank = rankInfo.addHP;
        }
		// Total is the default plus kevlar health plus the rank bonus; for example 30 + 20 + 10
		// gives 60.
		return DefaultStartingHealth + ((kevlarItem != null ) ? kevlarItem.Health :0)+ addHPRank;
	}

	private void PlayerHitSound()
	{		
		// Each sound helper plays a one-shot only when the sound set returns an asset.
		SoundAsset hitsound = playerSoundSet.getBeingHitSound ();
		if (hitsound)
		{
			audioSource.PlayOneShot (hitsound.clip, hitsound.volume);
		}
	}

	private void PlayerDeathSound()
	{
		SoundAsset hitsound = playerSoundSet.getDeathSound ();
		if (hitsound)
		{
			audioSource.PlayOneShot (hitsound.clip, hitsound.volume);
		}

	}

	private void PlayerReviveSound()
	{
		SoundAsset hitsound = playerSoundSet.getReviveSound ();
		if (hitsound)
		{
			audioSource.PlayOneShot (hitsound.clip, hitsound.volume);
		}
		
	}

	private void PlayerLevelStartSound()
	{			
		SoundAsset hitsound = playerSoundSet.getLevelStartSound ();
		if (hitsound)
		{
			audioSource.PlayOneShot (hitsound.clip, hitsound.volume);
		}	
	}

    private void PlayerHealedSound(bool bigMedikit)
    {
        SoundAsset healsound = playerSoundSet.getHealedSound();
        if (healsound)
        {
            audioSource.PlayOneShot(healsound.clip, healsound.volume);
        }
    }
}
