/*
 * Turns a server list of typed game results into deferred constructor calls.
 * GameResultListConverter, attached to GameResultListData, builds on its first construction a map
 * from each attributed GameResult subtype's ResultType string to that type. Each entry in the
 * "data" list is matched by its "type" string, falling back to UnknownResult, and its "values" are
 * bound by name to the parameters of the first constructor whose arguments all deserialize. Each
 * resulting GameResultData keeps that constructor and its arguments until CreateInstance runs,
 * while a "CompositeResult" entry nests another list. Serialization writes nothing.
 */
using Pelsara.Framework;
using Pelsara.Framework.External;
using Pelsara.Framework.Utilities;
using Pelsara.Mirage.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {

	public class GameResultData
	{
		/// <summary>
		/// Constructor chosen during deserialization; parameterValues is ordered to match its
		/// parameters.
		/// </summary>
		public ConstructorInfo constructor;
		public object[] parameterValues;

		public GameResult CreateInstance()
		{
			// Parameters absent from the payload hold null here, which reflection passes as the
			// default value for value-type parameters.
			return (GameResult)constructor.Invoke(parameterValues);
		}
	}
	
	/// <summary>
	/// Inheriting GameResultData lets a nested composite list sit in gameResults beside single
	/// results, but its constructor and parameterValues stay unset.
	/// </summary>
	[FullSerializer.fsObject(Converter = typeof(GameResultListConverter))]
	public class GameResultListData : GameResultData {
		public List<GameResultData> gameResults = new List<GameResultData>();
	}

	public class GameResultListConverter : FullSerializer.fsDirectConverter<GameResultListData> {

		/// <summary>
		/// Maps a serialized type name to the GameResult subtype that declares it; being static,
		/// the reflection scan runs only for the first converter instance.
		/// </summary>
		private static Dictionary<string, Type> gameResultsPerType;

		public GameResultListConverter()
		{
			// Later instances reuse the map built by the first one.
			if (gameResultsPerType != null) {
				return;
			}
			gameResultsPerType = new Dictionary<string, Type>();

			var gameResultsAttrType = typeof(GameResultTypeForSerializedTypeAttribute);
			var gameResultBaseType = typeof(GameResult);
			var currentTypes = ReflectionUtility.GetTypesInAssembly(ReflectionUtility.GetRuntimeAssembly());
			for (int i = 0; i < currentTypes.Length; i++) {
				// A subtype also needs the attribute to be registered; one without it is never
				// produced by name and falls back to UnknownResult.
				if (gameResultBaseType.IsAssignableFrom(currentTypes[i])) {
					var attr = Attribute.GetCustomAttribute(currentTypes[i], gameResultsAttrType) as GameResultTypeForSerializedTypeAttribute;
					if (attr != null) {
						// If two types declare the same ResultType, the one scanned later
						// overwrites the earlier entry.
						gameResultsPerType[attr.ResultType] = currentTypes[i];
					}
				}
			}
		}

		public override object CreateInstance(FullSerializer.fsData data, Type storageType)
		{
			// Returns an empty list that DoDeserialize then fills.
			return new GameResultListData();
		}

		protected override FullSerializer.fsResult DoDeserialize(
				Dictionary<string, FullSerializer.fsData> data, ref GameResultListData gameResultList)
		{
			var result = FullSerializer.fsResult.Success;

			FullSerializer.fsData dataDictionary;
			// Without a "data" key deserialization fails before any entry is read.
			result += CheckKey(data, "data", out dataDictionary);
			if (result.Failed) {
				return result;
			}

			// A missing "type" or "values" key in any entry returns the failure, and entries
			// already added stay in the list.
			var resultDataDictionaries = dataDictionary.AsList;
			for (int i = 0; i < resultDataDictionaries.Count; i++) {
				FullSerializer.fsData typeData;
				result += CheckKey(resultDataDictionaries[i], "type", out typeData);
				if (result.Failed) {
					return result;
				}
				Type resultingType;
				// An unregistered type name still yields an entry, built from UnknownResult's
				// constructors.
				if (!gameResultsPerType.TryGetValue(typeData.AsString, out resultingType)) {
					resultingType = typeof(Pelsara.Mirage.Client.Results.UnknownResult);
				}

				FullSerializer.fsData valueData;
				result += CheckKey(resultDataDictionaries[i], "values", out valueData);
				if (result.Failed) {
					return result;
				}
				var values = valueData.AsDictionary;

				// Composite entries are detected by the raw type string, not through the map;
				// their values must hold a nested gameResults list, which is deserialized through
				// this same converter.
				if (typeData.AsString == "CompositeResult")	{
					GameResultListData compositeList = null;
					result += DeserializeMember(values, "gameResults", out compositeList);
					if (result.Failed) {
						return result;
					}
					gameResultList.gameResults.Add(compositeList);
				} else {
				
					// Constructors are tried in reflection order and the first that binds wins; if
					// none binds, the entry is dropped without marking the result failed.
					var constructors = resultingType.GetConstructors();
					for (int k = 0; k < constructors.Length; k++) {
						GameResultData resultData;
						if (TryParseToConstructorArguments(constructors[k], values, out resultData)) {
							gameResultList.gameResults.Add(resultData);
							break;
						}
					}
				}
			}
			return result;
		}

		private bool TryParseToConstructorArguments(ConstructorInfo constructor, Dictionary<string, FullSerializer.fsData> values, out GameResultData gameResultData)
		{
			gameResultData = null;
			var constructorParameters = constructor.GetParameters().ToList();
			var serializedValues = new Dictionary<string, object>();
			
			// Only payload keys matching a parameter name are read; extra keys are ignored, and
			// unmatched parameters later stay null.
			foreach (var valueKey in values.Keys) {

				// Find the constructor parameter with the same name
				var parameter = constructorParameters.Find((ParameterInfo p) => { return p.Name == valueKey; });
				if (parameter != null) {
					object instance = null;
					// Value types get a default instance to deserialize into, while reference
					// types start null and are created by the serializer.
					if (parameter.ParameterType.IsValueType) {
						instance = Activator.CreateInstance(parameter.ParameterType);
					}
					var result = Serializer.TryDeserialize(values[valueKey], parameter.ParameterType, ref instance);
					try {
						// Any error or warning rejects this constructor, so the caller moves on to
						// the next one.
						result.AssertSuccessWithoutWarnings();
					} catch  {
						return false;
					}
					serializedValues[valueKey] = instance;
				}
			}

			gameResultData = new GameResultData();
			gameResultData.constructor = constructor;
			gameResultData.parameterValues = new object[constructorParameters.Count];
			// Arguments are placed in parameter order; for example, a constructor (int damage,
			// string target) with values {target:"a"} gives [null, "a"].
			for (int i = 0; i < gameResultData.parameterValues.Length; i++) {
				var currentParameterName = constructorParameters[i].Name;
				serializedValues.TryGetValue(currentParameterName, out gameResultData.parameterValues[i]);
			}
			return true;
		}

		protected override FullSerializer.fsResult DoSerialize(GameResultListData model, Dictionary<string, FullSerializer.fsData> serialized)
		{
			// Serialization emits an empty object, which DoDeserialize would reject because it
			// lacks a "data" key.
			return FullSerializer.fsResult.Success;
		}
	}
}
