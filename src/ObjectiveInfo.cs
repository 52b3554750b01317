/*
 * Describes one objective as it is shown and saved: category, PlayerPrefs id, target number,
 * description and sprite. Instances sort by target number; the empty constructor makes the
 * Null-category placeholders used for slots.
 */
using System;


public class ObjectiveInfo : IComparable<ObjectiveInfo>
{
	public ObjectiveCategoryEnum category;
	public int number;
	public string id;
	public string description;
	public bool isCountable;
	public int spriteID;

	public ObjectiveInfo (ObjectiveCategoryEnum category, string id, int number, string description, bool isCountable, int spriteId = -1) {
		this.category = category;
		this.id = id;
		this.number = number;
		this.description = description;
		this.isCountable = isCountable;
		this.spriteID = spriteId;
	}

	public ObjectiveInfo () {}
	
	public int CompareTo (ObjectiveInfo other) {
		return number.CompareTo(other.number);
	}
}
