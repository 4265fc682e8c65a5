/*
 * Loads every localized string, texture and sound entry from the Locale XML text asset once, when
 * the singleton is first touched, and serves them by case-insensitive identifier in the current
 * language. LocalizationXmlReader turns the XML into IResource objects, and Load sorts them by
 * their Type into three dictionaries keyed by lowercased identifier. The public static getters
 * look entries up through the instance and fall back to a placeholder text, texture or sound when
 * an identifier or translation is missing. CurrentLanguage is shared static state read at each
 * call, so switching language affects every later lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;

public partial class LocalizationManager 
{	
	#region Private Constants

	/// <summary>
	/// Returned by GetStringResource when the identifier is unknown or has no text for the current
	/// language.
	/// </summary>
	private const string UNAVAILABLE_TEXT = "UNAVAILABLE";
	/// <summary>
	/// Resources paths of the fallback texture and sound, loaded in Load after the XML is parsed;
	/// if parsing throws, they stay null.
	/// </summary>
	private const string UNAVAILABLE_TEXTURE_FILE = "DefaultTexture";
	private const string UNAVAILABLE_SOUND_FILE = "DefaultSound";

	/// <summary>
	/// Resources path of the XML text asset holding all localized entries.
	/// </summary>
	private const string LOCALE_FILE = "Locale";

	#endregion

	#region Public Singelton Properties	

	/// <summary>
	/// Created by the static initializer, so the first use of the class runs the constructor and
	/// therefore Load; every public method reaches the data through this one instance.
	/// </summary>
	private static LocalizationManager instance = new LocalizationManager();

	private static LocalizationManager Instance
	{
		get { return instance; }
	}

	#endregion


	#region Public Static Properties

	/// <summary>
	/// Read by every lookup; the constructor sets Danish as the starting language.
	/// </summary>
	public static Language CurrentLanguage { get; set; }

	#endregion
	
	
	#region Private (setup) Members

	/// <summary>
	/// Keyed by lowercased identifier and filled only by AddResource; lookups lowercase their
	/// argument, so identifiers match regardless of letter case.
	/// </summary>
	private Dictionary<string, IResource<string>> stringResources;
	private Dictionary<string, IResource<Texture2D>> textureResources;
	private Dictionary<string, IResource<AudioClip>> soundResources;

	/// <summary>
	/// Fallbacks returned by the texture and sound getters when a lookup yields null.
	/// </summary>
	private Texture2D defaultTexture;
	private AudioClip defaultSound;
	
	#endregion
	
	#region Private Constructors

	private LocalizationManager()
	{
		CurrentLanguage = Language.Danish;
		Load();
	}

	#endregion
	
	#region Private Resource Statics

	/// <summary>
	/// Per-identifier record with one slot per Language, indexed by the enum's integer value; Texts
	/// holds the text or Resources path and Objects caches loaded assets, and lookups fall back to
	/// another language when the requested one has no entry.
	/// </summary>
	private class Resource
	{
		
		private string identifier;
		private ResourceType? resourceType;
		
		
		public Resource()
		{
			identifier = null;
			resourceType = null;
			
			Texts = new string[Enum.GetNames(typeof(Language)).Length];
			Objects = new UnityEngine.Object[Enum.GetNames(typeof(Language)).Length];
		}
		
		#region Public Properties

		public string Identifier
		{
			get { return identifier; }
			// Null assignments are ignored and other values are lowercased, so the identifier
			// always compares in lower case.
			set {  if (value != null) identifier = value.ToLower(); }
		}
		
		public ResourceType? ResourceType
		{
			get { return resourceType; }
			// Null is ignored; GetResource and LoadCheckAll read .Value, so this must be set
			// before they are called.
			set {  if (value != null) resourceType = value; }
		}
		
		public string[] Texts { get; set; }
		
		private UnityEngine.Object[] Objects { get; set; } 
		
		#endregion
		
		#region Private Getter Functions

		/// <summary>
		/// Falls back to the first language that has a text when the requested one has none, e.g.
		/// Danish (1) empty and English (0) set gives 0; if no language has a text, the requested
		/// index is returned and its null slot is used.
		/// </summary>
		private int GetIndex(Language language)
		{
			int index = (int) language;

			if(Texts[index] != null)
				return index;

			for(int i = 0; i < Texts.Length; i++)
				if(Texts[i] != null)
					return i;

			return index;
		}
		
		private string GetText(Language language)
		{
			return Texts[GetIndex(language)];
		}
		
		private Texture2D GetTexture(Language language)
		{
			int index = GetIndex(language);
			// Loads the asset with Texts[index] as its Resources path on first request and caches
			// it in Objects; a failed load or a wrong type yields null and is retried on the next
			// call.
			return Objects[index] as Texture2D ?? (Objects[index] = Resources.Load(Texts[index])) as Texture2D;
		}

		private AudioClip GetSound(Language language)
		{
			int index = GetIndex(language);
			return Objects[index] as AudioClip ?? (Objects[index] = Resources.Load(Texts[index])) as AudioClip;
		}
		
		#endregion
		
		public T GetResource<T>(Language language) where T : class
		{
			// Dispatches on the upper-cased full type name, so only string, Texture2D and
			// AudioClip are accepted, and the requested type must match this entry's ResourceType
			// or an exception is thrown.
			var resourceName = typeof(T).ToString().ToUpper();
			
			switch(resourceName)
			{
				case "SYSTEM.STRING":
					if(resourceType.Value != LocalizationManager.ResourceType.Text)
						throw new Exception(string.Format("{0} is not of type {1}", Identifier, resourceName));
					
					return GetText(language) as T;
				case "UNITYENGINE.TEXTURE2D":
					if(resourceType.Value != LocalizationManager.ResourceType.Texture)
						throw new Exception(string.Format("{0} is not of type {1}", Identifier, resourceName));
					
					return GetTexture(language) as T;
				case "UNITYENGINE.AUDIOCLIP":
					if(resourceType.Value != LocalizationManager.ResourceType.Sound)
						throw new Exception(string.Format("{0} is not of type {1}", Identifier, resourceName));
					
					return GetSound(language) as T;
				default:
					throw new Exception(string.Format("Type {0} not supported. Use: string, Texture2D or AudioClip", resourceName));
			}
		}
		

		/// <summary>
		/// Warns for each language whose own slot holds a name that resolves to null; languages
		/// with an empty slot are skipped even though the getters would fall back for them.
		/// </summary>
		public void LoadCheckAll()
		{
			foreach(Language lang in System.Enum.GetValues(typeof(Language)))
			{
				switch(ResourceType.Value)
				{
					case LocalizationManager.ResourceType.Text:
						if(GetText(lang) == null && Texts[(int)lang] != null) 
							Debug.LogWarning(string.Format("{0} not found", Texts[(int)lang]));
						break;
					case LocalizationManager.ResourceType.Texture:
						if(GetTexture(lang) == null && Texts[(int)lang] != null) 
							Debug.LogWarning(string.Format("{0} not found", Texts[(int)lang]));
						break;
					case LocalizationManager.ResourceType.Sound:
						if(GetSound(lang) == null && Texts[(int)lang] != null) 
							Debug.LogWarning(string.Format("{0} not found", Texts[(int)lang]));
						break;
				}
			}
		}
	}

	/// <summary>
	/// Parses a LOCALES element containing RESOURCE elements with ID and TYPE attributes, each
	/// holding one child element per language code whose content is the text or asset path; these
	/// element and attribute names are compared after upper-casing.
	/// </summary>
	private static class LocalizationXmlReader
	{
		
		private const string RESOURCE = "RESOURCE";

		private const string RESOURCE_IDENTIFIER = "ID";
		
		private const string LOCALES = "LOCALES";
		private const string RESOURCE_TYPE = "TYPE";
		
		
		/// <summary>
		/// Order must match the Language enum (English, Danish, Spanish), because a code's position
		/// here is used directly as the Texts index; codes are matched case-sensitively.
		/// </summary>
		private static string[] languageIdentifiers = { "enGB", "daDK", "esMX" };
		/// <summary>
		/// Order must match the ResourceType enum, because the found position is cast to
		/// ResourceType.
		/// </summary>
		private static string[] typeIdentifiers = { "Text", "Texture", "Sound" };
		
		
		/// <summary>
		/// Linear search with Equals; returns -1 when absent, which the callers treat as an unknown
		/// type or locale.
		/// </summary>
		public static int IndexOf<T>(T[] array, T item)
		{
			for(int i = 0; i < array.Length; i++)
				if(array[i].Equals(item))
					return i;
			
			return -1;
		}
		
		public static IEnumerable<IResource> Read(string xml)
		{
			return Read(XmlReader.Create(new StringReader(xml)));
		}
		
		public static IEnumerable<IResource> Read(Stream stream)
		{
			return Read(XmlReader.Create(stream));
		}
		
		public static IEnumerable<IResource> Read(XmlReader reader)
		{
			var result = new LinkedList<IResource>();
			
			// Skips everything up to the LOCALES start element; if there is none, the reader
			// reaches the end, the second loop adds nothing and an empty list is returned.
			while(reader.Read() && (reader.NodeType != XmlNodeType.Element || reader.Name.ToUpper() != LOCALES))
			{
			}
			
			// Collects every RESOURCE element until the closing LOCALES tag; other elements at
			// this level are ignored.
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if(reader.Name.ToUpper() == RESOURCE) 
							result.AddLast(ReadResource(reader));
						break;
					case XmlNodeType.EndElement:
						if(reader.Name.ToUpper() == LOCALES)
							return result;
						break;
				}
			}
			
			return result;
		}
		
		private static IResource ReadResource(XmlReader reader)
		{
			IResource resource = null;
			string resourceType = null;
			string identifier = null;
			// Starts as an undefined value so the switch below creates nothing unless a valid TYPE
			// attribute was read.
			ResourceType type = (ResourceType) int.MaxValue;
			
			if(reader.NodeType != XmlNodeType.Element || reader.Name.ToUpper() != RESOURCE || !reader.HasAttributes)
				throw new Exception("Resource reader did not recieve resource.");
			
			
			while(reader.MoveToNextAttribute())
			{
				switch(reader.Name.ToUpper())
				{
					case RESOURCE_TYPE:
						if(resourceType != null)
							throw new Exception(string.Format("{0} has multiple types", identifier ?? "Unknown"));
						resourceType = reader.Value;
					
						// An unlisted or differently cased TYPE value gives -1, which is not a
						// defined ResourceType, so it throws.
						int i = IndexOf(typeIdentifiers, resourceType);
						if(!Enum.IsDefined(typeof(ResourceType), i))
							throw new Exception(string.Format("{0} has undefined type", identifier));
						
						type = (ResourceType) i;
						break;
					case RESOURCE_IDENTIFIER:
						if(identifier != null)
							throw new Exception(string.Format("{0} has multiple identifiers", identifier));
						
						identifier = reader.Value;
						break;
				}
			}
			
			if(identifier == null)
				throw new Exception("Missing identifier");
			if(resourceType == null)
				throw new Exception("Missing type");
							
			switch(type)
			{
				case ResourceType.Text:
					resource = new StringResource();
					break;
				case ResourceType.Texture:
					resource = new UnityObjectResource<Texture2D>();
					break;
				case ResourceType.Sound:
					resource = new UnityObjectResource<AudioClip>();
					break;
			}
			
			resource.Identifier = identifier;
			
			
			// -1 means no language element is open; text outside a known language element throws.
			int index = -1;
			while(reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.Name != RESOURCE))
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						// Language element names are matched exactly against languageIdentifiers;
						// an unknown code gives -1 and its text throws Unknown locale.
						index = IndexOf(languageIdentifiers, reader.Name);
						break;
					case XmlNodeType.EndElement:
						switch(reader.Name.ToUpper())
						{
							case RESOURCE: //Text block is done
								return resource;
							default:	   //Language block is done
								// Closing a language element resets the index, so stray text
								// between languages is rejected.
								index = -1;
								break;
						}
						break;
					case XmlNodeType.Text:
						if(index == -1)
							throw new Exception("Unknown locale");
							
						// A later element for the same language overwrites the earlier text.
						resource.Texts[index] = reader.Value;
						break;
					default:
						
						break;
				}
			}
			
			return resource;
		}
		
	}

	#endregion


	#region Private Resource Types

	/// <summary>
	/// Text entry: the stored string is itself the result, so GetResource returns the requested
	/// language's slot with no fallback, and a null slot becomes UNAVAILABLE_TEXT in
	/// InnerGetStringResource.
	/// </summary>
	private class StringResource : IResource<string>
	{
		
		public StringResource()
		{
			Texts = new string[Enum.GetValues(typeof(Language)).Length];
		}
		
		private static Type type = typeof(string);

		public string Identifier { get; set; }
		
		public string[] Texts { get; private set; }

		public Type Type 
		{
			get { return type; }
		}

		public string GetResource(Language language)
		{
			return Texts[(int)language];
		}

		public bool LoadAll(bool logWarnings)
		{
			return true;
		}
	}
		
	private partial class UnityObjectResource<T> : IResource<T> where T : UnityEngine.Object
	{
		
		/// <summary>
		/// Texture or sound entry: Texts holds Resources paths per language, and Objects and
		/// IsLoaded are per-language arrays sized to the Language enum like Texts.
		/// </summary>
		private Type type = typeof(T);
		
		public UnityObjectResource()
		{
			int size = Enum.GetValues(typeof(Language)).Length;
			
			Texts = new string[size];
			Objects = new T[size];
			IsLoaded = new bool[size];
		}
		
		public string[] Texts { get; private set; }
			
		public string Identifier { get; set; }
		
		private T[] Objects { get; set; }
		
		private bool[] IsLoaded { get; set; }
		
		public Type Type 
		{
			get { return type; }
		}
		
		/// <summary>
		/// Fetches every language that has a path through GetResource; logWarnings is tested last,
		/// so the fetch happens even when it is false. Returns true only if at least one warning
		/// was logged.
		/// </summary>
		public bool LoadAll(bool logWarnings)
		{
			bool triggered = false;
			
			for(int i = 0; i < Texts.Length; i++)
				if(Texts[i] != null && GetResource((Language)i) == null && logWarnings)
				{
					triggered = true;
					Debug.LogWarning(string.Format("{0} of type {1} no found.", Texts[i], type));
				}
							
			return triggered;
		}
	}

	/// <summary>
	/// Non-generic view that lets the reader return mixed entries; Load uses Type to pick the typed
	/// dictionary.
	/// </summary>
	private interface IResource
	{
		string Identifier { get; set; }
		Type Type { get; }
		string[] Texts { get; }
		bool LoadAll(bool logWarnings);
	}

	private interface IResource<T> : IResource where T : class
	{
		T GetResource(Language language);
	}

	#endregion

	private enum ResourceType
	{
		Text,
		Texture,
		Sound
	}
	
	/// <summary>
	/// Values index every per-language array and must stay aligned with languageIdentifiers.
	/// </summary>
	public enum Language
	{
		English,
		Danish,
		Spanish
	}
		
	#region Public Methods

	/// <summary>
	/// Used in order to load the manager. When there is a need for the localization manager it will always be loaded
	/// automatically, but on occations where the resources are needed first, but the manager is not yet loaded, this can be
	/// used to force loading. It does not have to be used if GetResource or SwitchLanguage are used first.
	/// Debuging: Will log all warnings within the constructors of the resources who is not yet loaded.
	/// </summary>
	public static bool ForceLoad()
	{
		// Reading Instance forces the static initializer, which runs Load.
		return Instance != null;
	}
	
	/// <summary>
	/// Used to switch the language used for loading other resources
	/// </summary>
	public static void SwitchLanguage()
	{
		Instance.InnerSwitchLanguage();
	}
	
	/// <summary>
	/// Returns a resource of the loaded local based on an identifier. Identifiers can be added in the Locale.xml.
	/// </summary>
	/// <param name="identifier">The identifier for the resource</param>
	/// <typeparam name="T">Valid types: string, Texture and AudioClip</typeparam>
	public static T GetResource<T>(string identifier) where T : class
	{	
		// Dispatch is on the exact type, so a subclass or plain Texture is not matched; an
		// unsupported type logs an error and returns null.
		if(typeof(T) == typeof(string))
			return GetStringResource(identifier)as T;
		
		if(typeof(T) == typeof(Texture2D))
			return GetTextureResource(identifier) as T;
		
		if(typeof(T) == typeof(AudioClip))
			return GetSoundResource(identifier) as T;
		
		Debug.LogError(string.Format("{0} is invalid type for GetResource", typeof(T)));
		
		return null;
	}
	
	/// <summary>
	/// Returns a string resource for the loaded local based on an identifier. Identifiers can be added in the Locale.xml.
	/// </summary>
	/// <param name="identifier">The identifier for the resource</param>
	public static string GetStringResource(string identifier)
	{
		return Instance.InnerGetStringResource(identifier);
	}
	
	/// <summary>
	/// Returns a texture resource for the loaded local based on an identifier. Identifiers can be added in the Locale.xml.
	/// </summary>
	/// <param name="identifier">The identifier for the resource</param>
	public static Texture2D GetTextureResource(string identifier)
	{
		return Instance.InnerGetTextureResource(identifier);
	}
	
	/// <summary>
	/// Returns a sound resource for the loaded local based on an identifier. Identifiers can be added in the Locale.xml.
	/// </summary>
	/// <param name="identifier">The identifier for the resource</param>
	public static AudioClip GetSoundResource(string identifier)
	{
		return Instance.InnerGetSoundResource(identifier);
	}
	
	#endregion

	#region Private Methods

	private void InnerSwitchLanguage()
	{
		// Cycles through the enum in order, e.g. Spanish (2) + 1 = 3, and 3 % 3 = 0 returns to
		// English.
		CurrentLanguage = (Language) (((int)CurrentLanguage + 1) % Enum.GetNames(typeof(Language)).Length);
	}
	
	private string InnerGetStringResource(string identifier)
	{
		return GetResource(stringResources, identifier) ?? UNAVAILABLE_TEXT;
	}
	
	private Texture2D InnerGetTextureResource(string identifier)
	{
		return GetResource(textureResources, identifier) ?? defaultTexture;
	}
	
	private AudioClip InnerGetSoundResource(string identifier)
	{
		return GetResource(soundResources, identifier) ?? defaultSound;
	}
	
	private T GetResource<T>(Dictionary<string, IResource<T>> dictionary, string identifier) where T : class
	{
		// Lowercasing matches the lowercased keys from AddResource; a null identifier throws here.
		identifier = identifier.ToLower();
		
		if(!dictionary.ContainsKey(identifier))
			return null;
		
		// Unknown identifiers return null so the callers can substitute their fallback.
		return dictionary[identifier].GetResource(CurrentLanguage);
	}
	
	#region Setup methods
	private void Load()
	{
		try
		{
			// The dictionaries are created before anything can throw, so after a failed load the
			// getters still work and return fallbacks.
			stringResources = new Dictionary<string, IResource<string>>();
			textureResources = new Dictionary<string, IResource<Texture2D>>();
			soundResources = new Dictionary<string, IResource<AudioClip>>();
			
			TextAsset asset = Resources.Load(LOCALE_FILE) as TextAsset;
			// If the Locale asset is missing, asset is null and the exception is caught below,
			// leaving all dictionaries empty.
			var resources = LocalizationXmlReader.Read(asset.text);
			
			
			defaultTexture = Resources.Load(UNAVAILABLE_TEXTURE_FILE) as Texture2D;
			defaultSound = Resources.Load(UNAVAILABLE_SOUND_FILE) as AudioClip;
			
			foreach(var resource in resources)
			{
				if(resource.Type == typeof(string)) 
					AddResource(stringResources, resource);
				else if(resource.Type == typeof(Texture2D)) 
					AddResource(textureResources, resource);
				else if(resource.Type == typeof(AudioClip)) 
					AddResource(soundResources, resource);
				
				// In debug builds each entry preloads its assets and logs those that fail, so
				// missing files show up at startup.
				if(Debug.isDebugBuild)
					resource.LoadAll(true);
			}
		}
		catch (Exception e)
		{
			// Any error, including a duplicate identifier, ends the loop, so entries after the
			// failing one are never added.
			Debug.LogError(e);
		}
	}
	
	/// <summary>
	/// Casts the untyped entry to the dictionary's type and stores it under its lowercased
	/// identifier; a second entry with the same identifier in any letter case throws.
	/// </summary>
	private void AddResource<T>(Dictionary<string, IResource<T>> dictionary, IResource resource) where T : class
	{
		IResource<T> genericResource = resource as IResource<T>;
		string identifier = genericResource.Identifier.ToLower();
		
		if(genericResource == null)
			throw new Exception("Resource handling error");
		if(dictionary.ContainsKey(identifier))
			throw new Exception(string.Format("{0} identifier defined more than once", identifier));
		
		dictionary.Add(identifier, genericResource);
	}
	#endregion

	#endregion
}
