/*
 * Value identifier for a collectable, made of three string parts (system, group, item). It has
 * member-wise equality, so two separately built IDs compare equal, hash the same and print as
 * dotted text. ItemCollector uses it to create items, including from save data.
 */
using System;

[Serializable]
public class ItemCollectableID
{
	public string SystemID;
	public string GroupID;
	public string ItemID;

	public ItemCollectableID(ItemCollectableID id)
	{
		SystemID = id.SystemID;
		GroupID = id.GroupID;
		ItemID = id.ItemID;
	}

	public ItemCollectableID(string system_id, string group_id, string item_id)
	{
		SystemID = system_id;
		GroupID = group_id;
		ItemID = item_id;
	}

	public bool IsEmpty
	{
		get
		{
			// True only when all three parts are null or empty; an ID with only a group set is not
			// empty.
			return string.IsNullOrEmpty(SystemID) && string.IsNullOrEmpty(GroupID) && string.IsNullOrEmpty(ItemID);
		}
	}
	
	public override bool Equals(object obj)
	{
		ItemCollectableID item_collectable_id = obj as ItemCollectableID;
		// The cast to ItemCollectableID makes this comparison use the overloaded == below, which
		// handles null without calling back into Equals.
		return item_collectable_id != (ItemCollectableID)null && SystemID == item_collectable_id.SystemID 
			&& GroupID == item_collectable_id.GroupID && ItemID == item_collectable_id.ItemID;
	}

	public override int GetHashCode ()
	{
		// A null part contributes a factor of 1. IDs whose parts are equal always multiply the
		// same string hashes together, so they hash alike.
		int hash = SystemID != null ? SystemID.GetHashCode() : 1;
		hash *= GroupID != null ? GroupID.GetHashCode() : 1;
		hash *= ItemID != null ? ItemID.GetHashCode() : 1;
		return hash;
	}

	public override string ToString()
	{
		// Null parts become empty text, so ("Coin", null, "7") prints as Coin..7.
		return SystemID + "." + GroupID + "." + ItemID;
	}

	public static bool operator ==(ItemCollectableID id1, ItemCollectableID id2)
	{
		// The reference check settles both-null and same-instance cases before the null guards
		// run.
		if (object.ReferenceEquals(id1, id2))
		{
			return true;
		}
		
		// Casting to object avoids calling this operator recursively.
		if (((object)id1 == null) || ((object)id2 == null))
		{
			return false;
		}
		
		return id1.SystemID == id2.SystemID && id1.GroupID == id2.GroupID && id1.ItemID == id2.ItemID;
	}

	public static bool operator !=(ItemCollectableID obj1, ItemCollectableID obj2)
	{
		return !(obj1 == obj2);
	}
}
