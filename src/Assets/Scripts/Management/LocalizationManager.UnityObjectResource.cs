/*
 * Gets each language's object through Resources.Load on first request and caches it; a null path
 * gives null.
 */
using UnityEngine;

public partial class LocalizationManager
{
	private partial class UnityObjectResource<T> where T : UnityEngine.Object
	{
		public T GetResource(Language language)
		{
			int index = (int) language;

			if(Texts[index] == null)
				return null;

			if(!IsLoaded[index])
			{
				Objects[index] = Resources.Load(Texts[index]) as T;
				IsLoaded[index] = true;
			}

			return Objects[index];
		}
	}
}
