/*
 * Persists selected fields and properties of every component on a GameObject into PlayerPrefs and
 * restores them, recursing into child savers that live under a cloned prefab root. In edit mode
 * the inspector toggles entries of componentFlags, and UpdateFieldFromFlag or
 * UpdatePropertyFromFlag turns each toggle into a name in the serialized members list. At runtime,
 * Save and Load walk that list by reflection. Keys are built from a tier-dependent base, the
 * entry's position in the sorted list and the member's position within it, so both calls sort
 * first. Load sets field, prop and componentRef before each read so the reference readers can tell
 * SaveGameManager which member to fill.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// ExecuteInEditMode lets Awake and Start run in the editor too, which is where Start assigns
/// saveOrder and builds componentFlags.
/// </summary>
[ExecuteInEditMode]
public class GameDataSaver : MonoBehaviour {
	/// <summary>
	/// Separates array elements whose own text may contain tabs (colors, vectors, quaternions), and
	/// is also used for enum, string and reference arrays; float, int and bool arrays are joined
	/// with tabs instead.
	/// </summary>
	protected static readonly char[] strSeparator = {'^'};
	/// <summary>
	/// Shared by all instances; orders the entries in SortMemberList so that list positions, and
	/// therefore keys, match between Save and Load.
	/// </summary>
	protected static ComponentMemberListComparer memberListComparer = new ComponentMemberListComparer();
	
	/// <summary>
	/// Zero means no order assigned yet; Start fills it from SaveGameManager.AddSaveObject only
	/// when the editor is not playing.
	/// </summary>
	public int saveOrder = 0;
	
	/// <summary>
	/// Written under the "ID" key; Guid.Empty until assigned through ObjGUID or restored by Load.
	/// </summary>
	private Guid objGUID = Guid.Empty;
	
	/// <summary>
	/// When true, Save also writes the captured name without "(Clone)" under the "name" key.
	/// </summary>
	private bool isDynamic = false;
	/// <summary>
	/// -1 for a root saver, -2 when the cloned ancestor lacks a GameDataSaver, otherwise this
	/// saver's position in the parent's children list, which also forms its objID suffix.
	/// </summary>
	private int dynChildIndex = -1;
	private string capturedName;
	/// <summary>
	/// Child savers registered through AddChild; Save, Load and the ObjGUID setter visit them in
	/// index order.
	/// </summary>
	private ArrayList children = new ArrayList();
	
	/*
	 * Start of added code for generic save tier support
	 */
	public SaveGameMaster.SAVE_TIER saveTier = SaveGameMaster.SAVE_TIER.SAVEGAME;
	/// <summary>
	/// Replaces the slot number and object id when keys are built for the PROFILE and GLOBAL tiers.
	/// </summary>
	public string tierKey = string.Empty;
	/*
	 * End of added code from generic save tier support
	 */
	
	private void Awake()
	{
		// we need to capture and hold onto our name because once we pool, it will probably change to "Poolable"		
		capturedName = gameObject.name;
		
		// A child's index is the order in which siblings call AddChild on the same parent, and
		// that index becomes part of its keys.
		DetermineChildStatus();
	}
	
	// Start is called once before the first frame update
	[ExecuteInEditMode]
	public void Start()
	{
		// Start is public and may also be called directly; m_started turns a second call into a
		// no-op, so the saver is not registered twice.
		if(m_started)
			return;
		
		m_started = true;
		
		// Are we a part of a prefab?		
		if(saveOrder == 0 && UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
		{
			// Only root savers register with SaveGameManager; children (0 and up) and errored
			// savers (-2) are reached only through a parent's children list, if at all.
			if(dynChildIndex == -1) // -1 means Parent
			{
				// The returned order is stored on the object here; in the else branch it is
				// discarded.
				saveOrder = SaveGameManager.instance.AddSaveObject(this);
			}
		}
		else
		{
			if(dynChildIndex == -1) // -1 means Parent
			{
				SaveGameManager.instance.AddSaveObject(this);
			}
		}
		
		if(UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying) 
		{
			// Flags are rebuilt only in the editor outside play mode, where the inspector toggles
			// them; at runtime componentFlags is left untouched.
			BuildComponentFlagsList();
		}
		
		/*
		 * Start of added code for generic save tier support
		 */
		// Check to see if we should autoload any global or profile
		// data that relies on this GameDataSaver object.
		if (!SaveGameMaster.saveGameLoaded)
		{
			if(saveTier == SaveGameMaster.SAVE_TIER.GLOBAL ||
				saveTier == SaveGameMaster.SAVE_TIER.PROFILE)
			{
				// Uses the active profile as saveName and slot 0; objID is empty because PROFILE
				// and GLOBAL keys ignore it. Example: tier GLOBAL with tierKey "opts" reads keys
				// under "^global.opts.".
				Load(SaveGameMaster.GetActiveProfile(), 0, string.Empty);
			}
		}
		/*
		 * End of added code from generic save tier support
		 */
	}
	
	/// <summary>
	/// Cuts the name at the last "(Clone)", so "Crate(Clone)" gives "Crate" and "A(Clone)(Clone)"
	/// gives "A(Clone)".
	/// </summary>
	protected string StripCloneString()
	{
		return capturedName.Substring(0, capturedName.LastIndexOf("(Clone)"));
	}
	
	/// <summary>
	/// Walks upward from the direct parent and stops at the nearest ancestor whose name ends in
	/// "(Clone)"; the object's own name is not checked, so an object with no cloned ancestor stays
	/// a root (-1).
	/// </summary>
	private void DetermineChildStatus()
	{
		Transform parent = this.transform.parent;
		
		while (parent != null)
		{
			if (parent.name.EndsWith("(Clone)"))
				break;
			
			parent = parent.parent;
		}
		
		if (parent != null)
		{
			GameDataSaver parentSaver = (GameDataSaver)parent.gameObject.GetComponent(typeof(GameDataSaver));
			
			if (parentSaver == null)
			{
				UnityEngine.Debug.LogError("For EZ Game Saver to save data of objects which are child objects inside a prefab, a GameDataSaver component must also be attached to the root object of the prefab.");
				// -2 keeps Start from registering this saver, and no parent lists it as a child.
				dynChildIndex = -2; // -2 means "Error"
				return;
			}
			
			// Registers with the nearest cloned ancestor, even when other savers sit on objects
			// between the two.
			dynChildIndex = parentSaver.AddChild(this);
		}
		else
			dynChildIndex = -1;
	}
	
	/// <summary>
	/// Returns the new child's position; with two children already present, a third gets 2 and
	/// saves under objID + "_2".
	/// </summary>
	public int AddChild(GameDataSaver child)
	{
		children.Add(child);
		return children.Count - 1;
	}
	
	/// <summary>
	/// Slot 0 holds the GameObject itself and components start at 1, so component indexes stored in
	/// members and componentFlags are offset by one from GetComponents.
	/// </summary>
	protected void GetAllComponents()
	{
		Component[] originallist = gameObject.GetComponents(typeof(Component));
		
		// reset the list and add in this game object
		allComponents = new UnityEngine.Object[originallist.Length + 1];
		allComponents[0] = gameObject;
		
		// Copy the components into the list
		originallist.CopyTo(allComponents, 1);
	}
	
	// Returns -1 if not found
	public int GetComponentIndex(Component c)
	{
		if(allComponents == null)
			return -1;
		
		// Starts at 1 so the GameObject in slot 0 is never returned; the result indexes
		// allComponents, not the GetComponents array.
		for(int i = 1; i < allComponents.Length; ++i)
			if(allComponents[i] == c)
				return i;
		
		return -1;
	}
	
	public object GetComponentAt(int index)
	{
		if(allComponents == null)
			return null;
		
		// Negative or out-of-range indexes yield null rather than throwing.
		if(index >= allComponents.Length || index < 0)
			return null;
		
		return allComponents[index];
	}
	
	protected int GetMemberListIndex(string compName)
	{
		if(members == null)
			return -1;
		
		// Matches on the type's short name and returns the first hit, so two components with the
		// same type name share one entry.
		for(int i = 0; i < members.Length; ++i)
			if(members[i].name == compName)
				return i;
		
		return -1;
	}
	
	/// <summary>
	/// Grows members by one copy per call; with three entries a four-element array is made, the old
	/// entries are copied to 0..2 and the new one goes at 3, which is returned.
	/// </summary>
	protected int AddComponentToMemberList(int compIndex)
	{
		ComponentMemberList[] current = members;
		
		if(current != null) // see if we need to expand
		{
			members = new ComponentMemberList[current.Length + 1];
			
			for(int i = 0; i < current.Length; ++i)
				members[i] = current[i];
		}
		else
		{
			members = new ComponentMemberList[1];
		}
		
		members[members.Length - 1] = new ComponentMemberList();
		members[members.Length - 1].name = allComponents[compIndex].GetType().Name;
		members[members.Length - 1].componentIndex = compIndex;
		
		// The new entry carries only its name and component index; the caller adds the field or
		// property name.
		return members.Length - 1;
	}
	
	/// <summary>
	/// Rebuilds members without empty entries, which shifts later positions; callers look
	/// memberIndex up by name each time rather than keeping it.
	/// </summary>
	protected void PruneMembersList()
	{
		ArrayList temp = new ArrayList();
		
		if(members == null)
			return;
		
		for(int i = 0; i < members.Length; ++i)
			if(!members[i].IsEmpty())
				temp.Add(members[i]);
		
		// When every entry is empty the result is a zero-length array, not null.
		members = (ComponentMemberList[]) temp.ToArray(typeof(ComponentMemberList));
	}
	
	/// <summary>
	/// Sorts the members inside each entry and then the entries themselves, dropping empty ones;
	/// Save and Load both call it so the c and f/p positions in keys point to the same members on
	/// each side.
	/// </summary>
	protected void SortMemberList()
	{
		ArrayList comps = new ArrayList();
		
		if(members == null)
			return;
		
		for(int i = 0; i < members.Length; ++i)
			if(!members[i].IsEmpty())
			{
				members[i].SortMembers();
				comps.Add(members[i]);
			}
		
		// Changing the comparer or the selected members moves key positions, so values already
		// saved would be read into different members.
		comps.Sort(memberListComparer);
		members = (ComponentMemberList[])comps.ToArray(typeof(ComponentMemberList));
	}
	
	/// <summary>
	/// Gives each slot of allComponents one bool per reflected public field and property, and sets
	/// those whose names appear in the entry matching that type's name; flag positions follow the
	/// same GetFields and GetProperties order that the Update methods index.
	/// </summary>
	public void BuildComponentFlagsList()
	{
		GetAllComponents();
		
		// componentFlags[0] belongs to the GameObject itself, so its flags cover GameObject's own
		// public fields and properties.
		componentFlags = new ComponentMemberFlags[allComponents.Length];
		
		for(int c = 0; c < allComponents.Length; ++c)
		{
			if(allComponents[c] == null)
				continue;
			
			FieldInfo[] fields = allComponents[c].GetType().GetFields();
			PropertyInfo[] props = allComponents[c].GetType().GetProperties();
			
			// New bool arrays start all false, so components without an entry, or every component
			// when members is null, show no flags set.
			componentFlags[c].fields = new bool[fields.Length];
			componentFlags[c].properties = new bool[props.Length];
			
			if(members == null)
				continue;
			
			if(members.Length < 0)
				continue;
			
			memberIndex = GetMemberListIndex(allComponents[c].GetType().Name);
			
			if(memberIndex < 0)
				continue;
			
			if(members[memberIndex].IsEmpty())
				continue;
			
			// A flag is true only when the member's name is listed in the entry's fields;
			// properties get the same treatment below.
			for(int f = 0; f < fields.Length; ++f)
				if(MiscUtil.FindStringInArray(fields[f].Name, members[memberIndex].fields))
					componentFlags[c].fields[f] = true;
				else
					componentFlags[c].fields[f] = false;
			
			for(int p = 0; p < props.Length; ++p)
				if(MiscUtil.FindStringInArray(props[p].Name, members[memberIndex].properties))
					componentFlags[c].properties[p] = true;
				else
					componentFlags[c].properties[p] = false;
		}
	}
	
	/// <summary>
	/// Reads the flag the inspector has already changed and mirrors it: a set flag adds the field
	/// name, creating the component's entry if needed; a cleared flag removes the name and then
	/// prunes entries that have become empty.
	/// </summary>
	public void UpdateFieldFromFlag(int compIndex, int fieldIndex)
	{
		// Are we adding or subtracting
		if(componentFlags[compIndex].fields[fieldIndex])
		{
			memberIndex = GetMemberListIndex(allComponents[compIndex].GetType().Name);
			
			// The first selected member of a component creates its entry, named after the
			// component's type.
			if(memberIndex < 0) // New component, Add it to the list
				memberIndex = AddComponentToMemberList(compIndex);
			
			members[memberIndex].AddField(allComponents[compIndex].GetType().GetFields()[fieldIndex].Name);
		}
		else
		{
			memberIndex = GetMemberListIndex(allComponents[compIndex].GetType().Name);
			
			if(memberIndex < 0)
				return;
			
			members[memberIndex].RemoveField(allComponents[compIndex].GetType().GetFields()[fieldIndex].Name);
			// PruneMembersList drops entries IsEmpty reports as empty, so this entry can vanish
			// and later entries shift down.
			PruneMembersList();
		}
	}
	
	/// <summary>
	/// Same add and remove logic as UpdateFieldFromFlag, applied to the entry's property list.
	/// </summary>
	public void UpdatePropertyFromFlag(int compIndex, int propIndex)
	{
		// Are we adding or subtracting
		if(componentFlags[compIndex].properties[propIndex])
		{
			memberIndex = GetMemberListIndex(allComponents[compIndex].GetType().Name);
			
			if(memberIndex < 0) // New component, Add it to the list
				memberIndex = AddComponentToMemberList(compIndex);
			
			members[memberIndex].AddProperty(allComponents[compIndex].GetType().GetProperties()[propIndex].Name);
		}
		else
		{
			memberIndex = GetMemberListIndex(allComponents[compIndex].GetType().Name);
			
			if(memberIndex < 0)
				return;
			
			members[memberIndex].RemoveProperty(allComponents[compIndex].GetType().GetProperties()[propIndex].Name);
			PruneMembersList();
		}
	}
	
	
	/// <summary>
	/// Writes every listed member of every entry, then recurses into children with objID extended
	/// by "_" and the child index. Example: saveName "Game", slot 2, objID "7" gives keyBase
	/// "Game.2.7."; the second field of the first sorted entry goes to "Game.2.7.0.f1", and the
	/// first child saves under objID "7_0".
	/// </summary>
	public void Save(string saveName, int saveNum, string objID)
	{
		// saveNum goes to PlayerPrefs.SetSaveIndex before any key is written, and again in each
		// child's Save.
		PlayerPrefs.SetSaveIndex(saveNum);
		
		if(allComponents == null) // If we're loading before starting up, we need to grab the comps
			GetAllComponents();
		
		// With no member list nothing is written at all, including the ID and the children.
		if(members == null)
			return;
		
		// Must match the sort in Load; empty entries are dropped here, so c below counts only
		// non-empty entries.
		SortMemberList();
		
		// The basic key for a Game Data Saver.  We'll append all comps to this base key
		switch(saveTier)
		{
		case SaveGameMaster.SAVE_TIER.SAVEGAME:
			keyBase = saveName + "." + saveNum.ToString() + "." + objID + ".";
			break;
		// PROFILE and GLOBAL keys ignore saveNum and objID, so objects sharing a saveName and
		// tierKey write the same keys. Example: saveName "P1", tierKey "hp" gives "P1.hp.".
		case SaveGameMaster.SAVE_TIER.PROFILE:
			keyBase = saveName + "." + tierKey + ".";
			SaveGameMaster.SetProfileTierKeyEntry(saveName, tierKey);
			break;
		case SaveGameMaster.SAVE_TIER.GLOBAL:
			keyBase = "^global." + tierKey + ".";
			SaveGameMaster.SetGlobalTierKeyEntry(tierKey);
			break;
		}
		
		// Only save the name if it's a dynamic object
		if(isDynamic)
		{
			// StripCloneString expects capturedName to contain "(Clone)".
			PlayerPrefs.SetString(keyBase + "name", StripCloneString());
		}
		
		// Save the object GUID
		PlayerPrefs.SetString(keyBase + "ID", objGUID.ToString("N"));
		
		for(int c = 0; c < members.Length; ++c)
		{
			// c is the position in the sorted list, not the component index, so keys stay stable
			// only while the set of selected members stays the same.
			keyComponentBase = keyBase + c + ".";
			
			// Save our Fields
			for(int f = 0; f < members[c].fields.Length; ++f)
			{
				field = allComponents[members[c].componentIndex].GetType().GetField(members[c].fields[f]);
				
				// Members no longer found on the type are skipped, but f still advances, so later
				// fields keep their key positions.
				if(field == null)
					continue;
				
				key = keyComponentBase + "f" + f;
				
				if(field.FieldType.IsArray)
					WriteArrayType(key, field.GetValue(allComponents[members[c].componentIndex]));
				else
					WriteType(key, field.GetValue(allComponents[members[c].componentIndex]));
			}
			
			// Save our Properties
			for(int p = 0; p < members[c].properties.Length; ++p)
			{
				prop = allComponents[members[c].componentIndex].GetType().GetProperty(members[c].properties[p]);
				
				if(prop == null)
					continue;
				
				key = keyComponentBase + "p" + p;
				
				ParameterInfo[] parms = prop.GetIndexParameters();
				
				// Indexed properties are skipped after their key is formed, so p still counts them
				// and later property keys are unaffected.
				if(parms.Length > 0)
					continue;
				
				if(prop.PropertyType.IsArray)
					WriteArrayType(key, prop.GetValue(allComponents[members[c].componentIndex], null));
				else
					WriteType(key, prop.GetValue(allComponents[members[c].componentIndex], null));
			}
		}
		
		// Save the children
		for(int i = 0; i < children.Count; ++i)
		{
			((GameDataSaver) children[i]).Save(saveName, saveNum, objID + "_" + i);
		}
	}
	
	/// <summary>
	/// Mirrors Save's key layout and reads a member only when its key exists, so members missing
	/// from the save keep their current values. Reference members are not assigned here: LoadEZRef
	/// and the reference array readers pass the saved ids to SaveGameManager with the current field
	/// or prop and componentRef.
	/// </summary>
	public void Load(string saveName, int saveNum, string objID)
	{
		PlayerPrefs.SetSaveIndex(saveNum);
		
		if(allComponents == null) // If we're loading before starting up, we need to grab the comps
			GetAllComponents();
		
		// With no member list nothing loads, including the GUID and the children.
		if(members == null)
			return;
		
		// Sort the member list, because we need fields and properties of a component to come after the parent
		SortMemberList();
		
		// The basic key for a Game Data Saver.  We'll append all comps to this base key
		switch(saveTier)
		{
		case SaveGameMaster.SAVE_TIER.SAVEGAME:
			keyBase = saveName + "." + saveNum.ToString() + "." + objID + ".";
			break;
		case SaveGameMaster.SAVE_TIER.PROFILE:
			keyBase = saveName + "." + tierKey + ".";
			break;
		case SaveGameMaster.SAVE_TIER.GLOBAL:
			keyBase = "^global." + tierKey + ".";
			break;
		}
		
		// Load the object GUID
		objGUID = new Guid(PlayerPrefs.GetString(keyBase + "ID", Guid.Empty.ToString("N")));
		
		// For Each member index, grab the components and load them in.
		for(int c = 0; c < members.Length; ++c)
		{
			// Same key layout as Save; c must name the same sorted entry that it named when
			// saving.
			keyComponentBase = keyBase + c + ".";
			
			// Now load up the fields
			for(int f = 0; f < members[c].fields.Length; ++f)
			{
				// componentRef and field stay set during the read so LoadEZRef and the reference
				// array readers can report which component and member to fill.
				componentRef = allComponents[members[c].componentIndex];
				field = componentRef.GetType().GetField(members[c].fields[f]);
				
				if(field == null)
					continue;
				
				key = keyComponentBase + "f" + f;
				
				// A missing key leaves the member unchanged.
				if(PlayerPrefs.HasKey(key))
				{
					if(field.FieldType.IsArray)
						field.SetValue(allComponents[members[c].componentIndex], ReadArrayType(key, field.FieldType));
					else
						field.SetValue(allComponents[members[c].componentIndex], ReadType(key, field.FieldType));
				}
			}
			
			// Clear our reference to the field, just incase
			field = null;
			
			// Now load up the properties
			for(int p = 0; p < members[c].properties.Length; ++p)
			{
				// field was cleared after the field loop, so reference readers pick prop here;
				// otherwise property references would be reported against the last field read.
				componentRef = allComponents[members[c].componentIndex];
				prop = allComponents[members[c].componentIndex].GetType().GetProperty(members[c].properties[p]);
				
				if(prop == null)
					continue;
				
				key = keyComponentBase + "p" + p;
				
				if(PlayerPrefs.HasKey(key))
				{
					if(prop.PropertyType.IsArray)
						prop.SetValue(allComponents[members[c].componentIndex], ReadArrayType(key, prop.PropertyType), null);
					else
						prop.SetValue(allComponents[members[c].componentIndex], ReadType(key, prop.PropertyType), null);
				}
			}
		}
		
		// Load the Children
		for(int i = 0; i < children.Count; ++i)
		{
			((GameDataSaver) children[i]).Load(saveName, saveNum, objID + "_" + i);
		}
	}
	
	/// <summary>
	/// Picks a writer from the value's runtime type; a null value or an unlisted array type writes
	/// nothing. Arrays of any enum type are boxed into Enum[] first.
	/// </summary>
	protected static void WriteArrayType(string k, object value)
	{
		// Component[] is tested before Transform[] and GameObject[]; through array covariance a
		// Transform[] already matches Component[] and takes that branch.
		if(value is float[])
			WriteFloatArray(k, (float[]) value);
		else if(value is int[])
			WriteIntArray(k, (int[]) value);
		else if(value is Enum[] || (value is Array && value.GetType().GetElementType().IsEnum))
			WriteEnumArray(k, ToEnumArray((Array) value));
		else if(value is bool[])
			WriteBoolArray(k, (bool[]) value);
		else if(value is string[])
			WriteStringArray(k, (string[]) value);
		else if(value is Color[])
			WriteColorArray(k, (Color[]) value);
		else if(value is Vector2[])
			WriteVector2Array(k, (Vector2[]) value);
		else if(value is Vector3[])
			WriteVector3Array(k, (Vector3[]) value);
		else if(value is Quaternion[])
			WriteQuaternionArray(k, (Quaternion[]) value);
		else if(value is Component[])
			WriteEZRefArray(k, (Component[]) value);
		else if(value is Transform[])
			WriteEZRefArray(k, (Transform[]) value);
		else if(value is GameObject[])
			WriteEZRefArray(k, (GameObject[]) value);
	}
	
	/// <summary>
	/// Scalar counterpart of WriteArrayType: enums go out as their ToString text, bools as 1 or 0,
	/// colors and vectors as tab-joined text, and Unity objects as EZReferenceID strings from
	/// SaveGameManager; null or unlisted types write nothing.
	/// </summary>
	protected static void WriteType(string k, object value)
	{
		if(value is float)
			PlayerPrefs.SetFloat(k, (float) value);
		else if(value is int)
			PlayerPrefs.SetInt(k, (int) value);
		else if(value is Enum)
			PlayerPrefs.SetString(k, value.ToString());
		else if(value is bool)
			WriteBool(k, (bool) value);
		else if(value is string)
			PlayerPrefs.SetString(k, (string) value);
		else if(value is Color)
			WriteColor(k, (Color) value);
		else if(value is Vector2)
			WriteVector2(k, (Vector2) value);
		else if(value is Vector3)
			WriteVector3(k, (Vector3) value);
		else if(value is Quaternion)
			WriteQuaternion(k, (Quaternion) value);
		else if(value is Component)
			WriteEZRef(k, (Component) value);
		else if(value is Transform)
			WriteEZRef(k, (Component) value);
		else if(value is GameObject)
			WriteEZRef(k, (GameObject) value);
	}
	
	/// <summary>
	/// Type matching here is by exact type, apart from enums and Component subclasses, which
	/// are read as references.
	/// </summary>
	protected object ReadType(string k, Type t)
	{
		// References always come back null here, because LoadEZRef hands the saved id to
		// SaveGameManager instead of resolving it; any unlisted type also yields null.
		if(t == typeof(float))
			return PlayerPrefs.GetFloat(k);
		else if(t == typeof(int))
			return PlayerPrefs.GetInt(k);
		else if(t.IsEnum)
			return Enum.Parse(t, PlayerPrefs.GetString(k));
		else if(t == typeof(bool))
			return ReadBool(k);
		else if(t == typeof(string))
			return PlayerPrefs.GetString(k);
		else if(t == typeof(Color))
			return ReadColor(k);
		else if(t == typeof(Vector2))
			return ReadVector2(k);
		else if(t == typeof(Vector3))
			return ReadVector3(k);
		else if(t == typeof(Quaternion))
			return ReadQuaternion(k);
		else if(typeof(Component).IsAssignableFrom(t))
			return ReadEZRef(k);
		else if(t == typeof(GameObject))
			return ReadEZRef(k);
		else
			return null;
	}
	
	protected object ReadArrayType(string k, Type t)
	{
		// t is an array type at every call here, so GetElementType is non-null for the enum test.
		// Transform[] is excluded from the Component[] test because array covariance would
		// otherwise route it to ReadEZRefArrayComponent.
		if(t == typeof(float[]))
			return ReadFloatArray(k);
		else if(t == typeof(int[]))
			return ReadIntArray(k);
		else if(t.GetElementType().IsEnum)
			return ToTypedEnumArray(t.GetElementType(), ReadEnumArray(t.GetElementType(), k));
		else if(t == typeof(bool[]))
			return ReadBoolArray(k);
		else if(t == typeof(string[]))
			return ReadStringArray(k);
		else if(t == typeof(Color[]))
			return ReadColorArray(k);
		else if(t == typeof(Vector2[]))
			return ReadVector2Array(k);
		else if(t == typeof(Vector3[]))
			return ReadVector3Array(k);
		else if(t == typeof(Quaternion[]))
			return ReadQuaternionArray(k);
		else if(typeof(Component[]).IsAssignableFrom(t) && t != typeof(Transform[]))
			return ReadEZRefArrayComponent(k, t.GetElementType());
		else if(t == typeof(Transform[]))
			return ReadEZRefArrayTransform(k);
		else if(t == typeof(GameObject[]))
			return ReadEZRefArrayGO(k);
		else
			return null;
	}
	
	/// <summary>
	/// Paired with ReadBool, which treats only 1 as true.
	/// </summary>
	protected static void WriteBool(string k, bool b)
	{
		PlayerPrefs.SetInt(k, (b ? 1 : 0));
	}
	
	protected static void WriteColor(string k, Color c)
	{
		PlayerPrefs.SetString(k, ColorToString(c));
	}
	
	protected static void WriteVector2(string k, Vector2 v)
	{
		PlayerPrefs.SetString(k, Vector2ToString(v));
	}
	
	protected static void WriteVector3(string k, Vector3 v)
	{
		PlayerPrefs.SetString(k, Vector3ToString(v));
	}
	
	protected static void WriteQuaternion(string k, Quaternion q)
	{
		PlayerPrefs.SetString(k, QuaternionToString(q));
	}
	
	protected static void WriteEZRef(string k, GameObject o)
	{
		EZReferenceID id = SaveGameManager.instance.GetGOEZRef(o);
		PlayerPrefs.SetString(k, id.ToString());
	}
	
	protected static void WriteEZRef(string k, Component o)
	{
		EZReferenceID id = SaveGameManager.instance.GetComponentEZRef(o);
		PlayerPrefs.SetString(k, id.ToString());
	}
		
	/// <summary>
	/// A null or empty array writes no key, so Load leaves that member unchanged. Example: {1.5, 2}
	/// is stored as "1.5\t2".
	/// </summary>
	protected static void WriteFloatArray(string k, float[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(a[0].ToString());
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("\t{0}", a[i].ToString());
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static void WriteIntArray(string k, int[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(a[0].ToString());
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("\t{0}", a[i].ToString());
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	/// <summary>
	/// Enum names are joined with '^'; two values A and B are stored as "A^B".
	/// </summary>
	protected static void WriteEnumArray(string k, Enum[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(a[0].ToString());
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], a[i].ToString());
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static void WriteBoolArray(string k, bool[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(a[0].ToString());
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("\t{0}", a[i].ToString());
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	/// <summary>
	/// Elements are joined with '^' and ReadStringArray splits on it, so an element containing '^'
	/// comes back as several elements.
	/// </summary>
	protected static void WriteStringArray(string k, string[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(a[0].ToString());
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], a[i].ToString());
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	/// <summary>
	/// Each color is itself tab-joined, so elements are separated by '^', as in
	/// "r\tg\tb\ta^r\tg\tb\ta" for two colors.
	/// </summary>
	protected static void WriteColorArray(string k, Color[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(ColorToString(a[0]));
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], ColorToString(a[i]));
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static void WriteVector2Array(string k, Vector2[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(Vector2ToString(a[0]));
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], Vector2ToString(a[i]));
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static void WriteVector3Array(string k, Vector3[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(Vector3ToString(a[0]));
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], Vector3ToString(a[i]));
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static void WriteQuaternionArray(string k, Quaternion[] a)
	{
		StringBuilder sb = new StringBuilder();
		
		if(a == null)
			return;
		
		if(a.Length > 0)
			sb.Append(QuaternionToString(a[0]));
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
			sb.AppendFormat("{0}{1}", strSeparator[0], QuaternionToString(a[i]));
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	/// <summary>
	/// Each element becomes the text of the EZReferenceID that SaveGameManager returns for it,
	/// joined with '^'.
	/// </summary>
	protected static void WriteEZRefArray(string k, Component[] a)
	{
		StringBuilder sb = new StringBuilder();
		EZReferenceID id;
		
		if(a == null)
			return;
		
		if(a.Length > 0)
		{
			id = SaveGameManager.instance.GetComponentEZRef(a[0]);
			sb.Append(id.ToString());
		}
		else
			return;
		
		for(int i = 1; i < a.Length; ++i)
		{
			id = SaveGameManager.instance.GetComponentEZRef(a[i]);
			sb.AppendFormat("{0}{1}", strSeparator[0], id.ToString());
		}
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	/// <summary>
	/// Same layout as the Component version, using GetGOEZRef for each GameObject.
	/// </summary>
	protected static void WriteEZRefArray(string k, GameObject[] a)
	{
		StringBuilder sb = new StringBuilder();
		EZReferenceID id;
		
		if(a == null)
			return;
		
		if(a.Length > 0)
		{
			id = SaveGameManager.instance.GetGOEZRef(a[0]);
			sb.Append(id.ToString());
		}
		
		for(int i = 1; i < a.Length; ++i)
		{
			id = SaveGameManager.instance.GetGOEZRef(a[i]);
			sb.AppendFormat("{0}{1}", strSeparator[0], id.ToString());
		}
		
		PlayerPrefs.SetString(k, sb.ToString());
	}
	
	protected static bool ReadBool(string k)
	{
		return (1 == PlayerPrefs.GetInt(k)) ? true : false;
	}
	
	protected static Color ReadColor(string k)
	{
		return ParseColor(PlayerPrefs.GetString(k));
	}
	
	protected static Vector2 ReadVector2(string k)
	{
		return ParseVector2(PlayerPrefs.GetString(k));
	}
	
	protected static Vector3 ReadVector3(string k)
	{
		return ParseVector3(PlayerPrefs.GetString(k));
	}
	
	protected static Quaternion ReadQuaternion(string k)
	{
		return ParseQuaternion(PlayerPrefs.GetString(k));
	}
	
	protected object ReadEZRef(string k)
	{
		return LoadEZRef(PlayerPrefs.GetString(k));
	}
	
	/// <summary>
	/// Splits on tabs and parses each piece, so the element count equals the piece count; "1.5\t2"
	/// gives {1.5f, 2f}.
	/// </summary>
	protected static float[] ReadFloatArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split('\t');
		float[] f = new float[s.Length];
		
		for(int i = 0; i < f.Length; ++i)
			f[i] = float.Parse(s[i]);
		
		return f;
	}
	
	protected static int[] ReadIntArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split('\t');
		int[] f = new int[s.Length];
		
		for(int i = 0; i < f.Length; ++i)
			f[i] = int.Parse(s[i]);
		
		return f;
	}
	
	/// <summary>
	/// Parses each '^'-separated name against the given enum type; ToTypedEnumArray then copies the
	/// boxed values into an array of that element type.
	/// </summary>
	protected static Enum[] ReadEnumArray(Type type, string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Enum[] o = new Enum[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			o[i] = (Enum) Enum.Parse(type, s[i]);
		
		return o;
	}
	
	/// <summary>
	/// Boxes each element so a single Enum[] writer can handle any enum element type.
	/// </summary>
	private static Enum[] ToEnumArray(Array a)
	{
		Enum[] e = new Enum[a.Length];
		for(int i = 0; i < a.Length; ++i)
			e[i] = (Enum) a.GetValue(i);
		return e;
	}
	
	/// <summary>
	/// Array.CreateInstance makes a real array of the enum type, such as MyEnum[] rather than
	/// Enum[], which SetValue needs for an enum-array member.
	/// </summary>
	private static Array ToTypedEnumArray(Type elementType, Enum[] e)
	{
		Array a = Array.CreateInstance(elementType, e.Length);
		for(int i = 0; i < e.Length; ++i)
			a.SetValue(e[i], i);
		return a;
	}
	
	protected static bool[] ReadBoolArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split('\t');
		bool[] b = new bool[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			b[i] = bool.Parse(s[i]);
		
		return b;
	}
	
	protected static string[] ReadStringArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		return s;
	}
	
	protected static Color[] ReadColorArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Color[] c = new Color[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			c[i] = ParseColor(s[i]);
		
		return c;
	}
	
	protected static Vector2[] ReadVector2Array(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Vector2[] v = new Vector2[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			v[i] = ParseVector2(s[i]);
		
		return v;
	}
	
	protected static Vector3[] ReadVector3Array(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Vector3[] v = new Vector3[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			v[i] = ParseVector3(s[i]);
		
		return v;
	}
	
	protected static Quaternion[] ReadQuaternionArray(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Quaternion[] q = new Quaternion[s.Length];
		
		for(int i = 0; i < s.Length; ++i)
			q[i] = ParseQuaternion(s[i]);
		
		return q;
	}
	
	/// <summary>
	/// Returns an array of the saved length with every element null; the id strings go to
	/// SaveGameManager.AddEZRefArray together with the current member and componentRef.
	/// </summary>
	protected Component[] ReadEZRefArrayComponent(string k, Type elementType)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		// Built with the member's real element type, such as Collider, so the result can be
		// assigned to a Collider[] member; the cast to Component[] works through array covariance.
		Component[] arr = (Component[]) Array.CreateInstance(elementType, s.Length);
		
		// Load clears field before reading properties, so a non-null field means a field is being
		// read, and prop is used otherwise.
		object f = (field != null)? field : prop;
		SaveGameManager.instance.AddEZRefArray(f, s, componentRef);
		
		return arr;
	}
	
	/// <summary>
	/// Same pattern as ReadEZRefArrayComponent with Transform as the fixed element type.
	/// </summary>
	protected Transform[] ReadEZRefArrayTransform(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		Transform[] arr = new Transform[s.Length];
		
		object f = (field != null)? field : prop;
		SaveGameManager.instance.AddEZRefArray(f, s, componentRef);
		
		return arr;
	}
	
	/// <summary>
	/// Same pattern again for GameObject elements.
	/// </summary>
	protected GameObject[] ReadEZRefArrayGO(string k)
	{
		string[] s = PlayerPrefs.GetString(k).Split(strSeparator);
		GameObject[] arr = new GameObject[s.Length];
		
		object f = (field != null)? field : prop;
		SaveGameManager.instance.AddEZRefArray(f, s, componentRef);
		
		return arr;
	}
	
	/// <summary>
	/// Channels are joined with tabs in r, g, b, a order, which is the order ParseColor reads.
	/// </summary>
	protected static string ColorToString(Color c)
	{
		return c.r + "\t" + c.g + "\t" + c.b + "\t" + c.a;
	}
	
	protected static string Vector2ToString(Vector2 v)
	{
		return v.x + "\t" + v.y;
	}
	
	protected static string Vector3ToString(Vector3 v)
	{
		return v.x + "\t" + v.y + "\t" + v.z;
	}
	
	protected static string QuaternionToString(Quaternion q)
	{
		return q.x + "\t" + q.y + "\t" + q.z + "\t" + q.w;
	}
	
	/// <summary>
	/// Text that does not split into exactly four pieces, such as an empty string, gives
	/// Color.white instead of throwing; each piece must still parse as a float.
	/// </summary>
	protected static Color ParseColor(string s)
	{
		string[] segments = s.Split('\t');
		
		if(segments.Length != 4)
			return Color.white;
		
		Color retVal = new Color(float.Parse(segments[0]), float.Parse(segments[1]), float.Parse(segments[2]), float.Parse(segments[3]));
		return retVal;
	}
	
	/// <summary>
	/// A wrong piece count falls back to Vector2.zero; ParseVector3 and ParseQuaternion fall back
	/// to Vector3.zero and Quaternion.identity the same way.
	/// </summary>
	protected static Vector2 ParseVector2(string s)
	{
		string[] segments = s.Split('\t');
		
		if(segments.Length != 2)
			return Vector2.zero;
		
		Vector2 retVal = new Vector2(float.Parse(segments[0]), float.Parse(segments[1]));
		
		return retVal;
	}
	
	protected static Vector3 ParseVector3(string s)
	{
		string[] segments = s.Split('\t');
		
		if(segments.Length != 3)
			return Vector3.zero;

		Vector3 retVal = new Vector3(float.Parse(segments[0]), float.Parse(segments[1]), float.Parse(segments[2]));
		
		return retVal;
	}
	
	protected static Quaternion ParseQuaternion(string s)
	{
		string[] segments = s.Split('\t');
		
		if(segments.Length != 4)
			return Quaternion.identity;
		
		Quaternion retVal = new Quaternion(float.Parse(segments[0]), float.Parse(segments[1]), float.Parse(segments[2]), float.Parse(segments[3]));
		
		return retVal;
	}	
	
	/// <summary>
	/// Returns null in every case, so Load first sets the member to null; an id with a non-empty
	/// GUID and a component index other than -1 is also registered through SaveGameManager.AddEZRef
	/// for the current field, or prop when field is null, on componentRef.
	/// </summary>
	protected object LoadEZRef(string data)
	{
		EZReferenceID id = new EZReferenceID(data);
		
		if(id.objGUID == Guid.Empty) // No data
			return null;
		
		if(id.componentIndex == -1) // No Component / Game Object
			return null;
		
		if(field != null)
			SaveGameManager.instance.AddEZRef(field, id, componentRef);
		else
			SaveGameManager.instance.AddEZRef(prop, id, componentRef);
		
		return null;
	}
	
	public string CapturedName
	{
		get { return capturedName; }
	}
	
	public bool IsDynamic
	{
		get { return isDynamic; }
		set { isDynamic = value; }
	}
	
	/// <summary>
	/// Setting a GUID also gives each child still holding Guid.Empty a new one, and that child's
	/// setter continues down its own children; a child that already has a GUID keeps it, and its
	/// children are not visited.
	/// </summary>
	public Guid ObjGUID
	{
		get { return objGUID; }
		set
		{
			objGUID = value;
			
			for(int i = 0; i < children.Count; ++i)
				if (((GameDataSaver) children[i]).ObjGUID == Guid.Empty)
					((GameDataSaver) children[i]).ObjGUID = Guid.NewGuid();
		}
	}
	
	// This is what is created AND saved in Unity. The below attributes aren't saved but are per instance
	public ComponentMemberList[] members;
	/// <summary>
	/// One entry per slot of allComponents; each bool array parallels that type's GetFields or
	/// GetProperties result and is what the inspector toggles.
	/// </summary>
	public ComponentMemberFlags[] componentFlags;
	/// <summary>
	/// Filled by GetAllComponents; null until Save, Load or BuildComponentFlagsList runs it.
	/// </summary>
	protected UnityEngine.Object[] allComponents;
	/// <summary>
	/// Scratch values rebuilt by each Save and Load call rather than kept between them.
	/// </summary>
	protected string keyBase;
	protected string keyComponentBase;
	protected string key;
	/// <summary>
	/// Reused by the build and update methods, which look it up by name again before each use.
	/// </summary>
	protected int memberIndex;
	/// <summary>
	/// Member currently being loaded; LoadEZRef and the reference array readers use it to decide
	/// which member SaveGameManager should fill.
	/// </summary>
	protected FieldInfo field;
	protected PropertyInfo prop;
	/// <summary>
	/// Component whose member is being read, passed to SaveGameManager with each reference.
	/// </summary>
	protected object componentRef;
	/// <summary>
	/// Set by the first Start call so later calls return at once.
	/// </summary>
	protected bool m_started = false;
}
