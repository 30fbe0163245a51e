using System;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Saves only while the current fighter in GameState holds this state.
	/// </summary>
	public abstract class FighterSaveState : SaveState
	{
		protected FighterSaveState() : base()
		{
		}

		/// <summary>Method to be called after this state has been deserialised from json.</summary>
		/// <param name="user">The user profile this state belongs to.</param>
		public virtual void OnDeserialised(UserProfile user, FighterProfile fighter)
		{
		}

		/// <summary>
		/// Both a user and a fighter must be loaded before a fighter-level state can save.
		/// </summary>
		protected override bool IsGameStateSetup()
		{
			return GameState.User != null && GameState.Fighter != null;
		}

		protected override bool ExistsInGameState()
		{
			return GameState.Fighter.ContainsState(this);
		}
	}

	public abstract class HybridSaveState : SaveState
	{
		protected HybridSaveState() : base()
		{
		}

		/// <summary>Method to be called after this state has been deserialised from json.</summary>
		/// <param name="user">The user profile this state belongs to.</param>
		public virtual void OnDeserialised(UserProfile user, FighterProfile fighter)
		{
		}

		protected override bool IsGameStateSetup()
		{
			return GameState.User != null && GameState.Fighter != null;
		}

		protected override bool ExistsInGameState()
		{
			// Counts as present if either the user or the current fighter holds this instance.
			return GameState.User.ContainsState(this) || GameState.Fighter.ContainsState(this);
		}
	}

	public abstract class SaveState : ISerialisable, IDeserialisable
	{
		protected SaveState()
		{
		}

		/// <summary>Gets a value indicating whether this instance is the current game state.</summary>
		/// <value><c>true</c> if this instance is the current game state; otherwise, <c>false</c>.</value>
		protected abstract bool IsGameStateSetup();

		/// <summary>Gets a value indicating whether this instance exists in the game state.</summary>
		/// <value><c>true</c> if this instance exists in the game state; otherwise, <c>false</c>.</value>
		protected abstract bool ExistsInGameState();

		/// <summary>Serialises the state. This method should NOT call base!</summary>
		/// <returns>This object serialised.</returns>
		public abstract JsonObject SerialiseState();

		/// <summary>Deserialises the state. This method should NOT call base!</summary>
		/// <param name="json">The object to deserialise.</param>
		public abstract void DeserialiseState(JsonObject json);

		/// <summary>Gets a value whether to update the step on save.</summary>
		/// <value><c>true</c> if update step counter on save; otherwise, <c>false</c>.</value>
		protected virtual bool UpdateStepOnSave
		{
			get
			{
				// By default a save does not advance the user's step counter.
				return false;
			}
		}

		/// <summary>Gets the version.</summary>
		/// <value>Current version.</value>
		protected virtual int CurrentVersion
		{
			get
			{
				// Version 0 means no "v#" key is written.
				return 0;
			}
		}

		/// <summary>Gets the original json that was deserialised.</summary>
		/// <value>The json that was deserialised to set up this state.</value>
		protected JsonObject OriginalJson { get; private set; }

		/// <summary>Gets a value whether version does not match to current, requiring an upgrade.</summary>
		/// <value><c>true</c> if this state requires an upgrade; otherwise, <c>false</c>.</value>
		protected bool NeedsUpgrade { get; private set; }

		/// <summary>Gets version as declared in json file.</summary>
		/// <value>Json version.</value>
		protected int JsonVersion { get; private set; }

		/// <summary>Saves this instance.</summary>
		protected void Save()
		{
			// If there is no game state, it can't exist there.
			if(IsGameStateSetup() && ExistsInGameState())
			{
				// Check if step should be increased.
				if(UpdateStepOnSave)
				{
					GameState.User.UpdateStep();
				}

				// Save to cache.
				GameState.SaveToCache(false);
			}
		}

		/// <summary>Serialises the state.</summary>
		/// <returns>This object serialised.</returns>
		public JsonObject Serialise()
		{
			// Serialise as normal.
			var json = SerialiseState();

			// Add version.
			if(CurrentVersion > 0)
			{
				// The version is written only when above 0. On load, a missing key reads as 0.
				json.Object.Add("v#", CurrentVersion.ToJson());
			}

			// Return.
			return json;
		}

		/// <summary>Deserialises the state.</summary>
		/// <param name="json">The object to deserialise.</param>
		public void Deserialise(JsonObject json)
		{
			// Get version.
			JsonVersion = 0;
			// The version is reset first, so an object without "v#" or the older "version" key
			// counts as version 0.
			json.Try("v#", obj => JsonVersion = obj.Int, "version");
			// True when the saved data is older than this class's CurrentVersion. For example,
			// json version 1 against CurrentVersion 2 gives true.
			NeedsUpgrade = JsonVersion < CurrentVersion;

			// Deserialise as normal.
			OriginalJson = json;
			DeserialiseState(json);
		}
	}

	public abstract class UserSaveState : SaveState
	{
		protected UserSaveState() : base()
		{
		}

		/// <summary>Method to be called after this state has been deserialised from json.</summary>
		/// <param name="user">The user profile this state belongs to.</param>
		public virtual void OnDeserialised(UserProfile user)
		{
		}

		protected override bool IsGameStateSetup()
		{
			return GameState.User != null;
		}

		protected override bool ExistsInGameState()
		{
			// The check is by instance, so it depends on the user's save-state list having been
			// rebuilt after loading.
			return GameState.User.ContainsState(this);
		}
	}
}
