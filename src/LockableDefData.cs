/*
 * Base for unlockable definitions, holding an id, a lock flag saved to DataCloud as
 * bool_locked_<id>, and a list of unlock requirements. Each instance listens for
 * EVENT_UPDATE_UNLOCK; when the event value equals one requirement's targetId, it re-checks every
 * requirement and unlocks only if all pass. Because the lock setter writes bool_locked_<id>,
 * unlocking one item can satisfy another item's UNLOCKED requirement.
 */
using System.Collections.Generic;

public class LockableDefData
{
	protected string _id;
	protected bool _locked;
	protected List<UnlockReqDefData> _unlockRequirements;
	
	public LockableDefData(string pId, bool pLocked)
	{
		_id = pId;
		_locked = pLocked;
		_unlockRequirements = new List<UnlockReqDefData>();
		RalnoTec.instance.dispatcher.addEventListener("EVENT_UPDATE_UNLOCK", _onEventUpdateUnlock);
	}
	public string id
	{
		get {return _id;}
	}
	public bool locked
	{
		get { return _locked; }
		set 
		{ 
			_locked = value; 
			DataCloud.instance.setBool("bool_locked_" + _id, _locked);
		}
	}
	public List<UnlockReqDefData> unlockRequirements
	{
		get {return _unlockRequirements;}
	}
	
	public void addRequirement(UnlockReqDefData pData)
	{
		_unlockRequirements.Add(pData);
	}
	
	//Events
	private void _onEventUpdateUnlock(WMEvent pEvent)
	{
		// check
		if(!_locked)
		{
			// Already unlocked items ignore the event, and nothing here locks them again.
			return;
		}

		foreach(UnlockReqDefData requirementData in _unlockRequirements)
		{
			// Matching is against targetId, such as int_fists_<id> for fist requirements; one
			// match triggers a check of all requirements.
			string value = pEvent.data["value"].ToString();
			if(value == requirementData.targetId)
			{
				_refresh();
				return;
			}
		}
	}
	
	//Utility
	private void _refresh()
	{
		if(!_locked)
		{
			return;
		}
		
		bool unlocked = true;
		foreach(UnlockReqDefData requirementData in _unlockRequirements)
		{
			switch(requirementData.type)
			{
				case REQUIREMENT.UNLOCKED:
					// UNLOCKED reads the target's bool_locked_ flag, so it passes only while that
					// target is no longer locked.
					bool b = DataCloud.instance.getBool(requirementData.targetId);
					if(b == true)
					{
						unlocked = false;
					}
					break;
					
				case REQUIREMENT.FISTS:
				case REQUIREMENT.COINS:
					// Fist and coin requirements are read through UnlockReqDefDataAmount and fail
					// while the stored count is below the amount: 4 of 5 fails.
					UnlockReqDefDataAmount reqAmount =  requirementData as UnlockReqDefDataAmount;
					int amount = DataCloud.instance.getInt(reqAmount.targetId);
					if(amount < reqAmount.amount)
					{
						unlocked = false;
					}
					break;
					
				case REQUIREMENT.BEAT_RACE:
				case REQUIREMENT.BEAT_ELIM:
				case REQUIREMENT.BEAT_ZONE:
				case REQUIREMENT.CUP_1ST:
					bool reqStatus = DataCloud.instance.getBool(requirementData.targetId);
					if(reqStatus == false)
					{
						unlocked = false;
					}
					break;
			}
		}
		
		// Assigning through the property also saves the result to DataCloud, so a success persists
		// the unlock.
		locked = !unlocked;
	}
	public virtual void logDMOAnalytic(){}
}
