/*
 * A serialized enum item that ties one kingdom, a preview sprite, an ordered array of animation
 * sprites and a state name together for an emote visual. When enabled, it reconciles the first
 * animation slot with the preview sprite if both resolve to the same registry entry. The static
 * Values property lazily fetches the owning EmoteVisualsData enum from EnumRegistry by a fixed
 * key. The many static item properties then look up single items inside that enum, also by fixed
 * keys. Every lookup is cached in a static field, so all instances and callers share one resolved
 * reference per key.
 */
using System;
using Pelsara.Mirage.Configs.Decks;
using UnityEngine;
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.ResourceAssets;

namespace Pelsara.Mirage.Graphics.EmoteVisualization
{
	/**************************************************************************/
	/*  EmoteVisualsDataItem                                                  */
	/**************************************************************************/
	/// <summary>
	/// EmoteVisualsDataItem holds a reference to the sprites that will be displayed for an EmoteVisuals
	/// </summary>
	public class EmoteVisualsDataItem : EnumItem
	{
		/// <summary>
		/// Set through the Kingdom property; it is the only field besides PreviewSprite with a
		/// public setter.
		/// </summary>
		[SerializeField]
		private Kingdom kingdom;

		/// <summary>
		/// Also a candidate for animation slot 0 during OnEnable, when both point at the same
		/// registry entry.
		/// </summary>
		[SerializeField]
		private ResourceSprite previewSprite;

		/// <summary>
		/// Read by index elsewhere in this class, with slot 0 treated specially by OnEnable.
		/// Entries beyond index 0 are never touched here.
		/// </summary>
		[SerializeField]
		private ResourceSprite[] animationAssets;

		/// <summary>
		/// Serialized only and exposed read-only, so it can be changed in serialized data but not
		/// through this class's API.
		/// </summary>
		[SerializeField]
		private string stateName;

		//get
		public Kingdom Kingdom { get { return kingdom; } set { kingdom = value; } }
		/// <summary>
		/// Assigning a new preview here does not revisit animation slot 0; that reconciliation runs
		/// only inside OnEnable.
		/// </summary>
		public ResourceSprite PreviewSprite { get { return previewSprite; } set { previewSprite = value; } }
		/// <summary>
		/// Returns the serialized array itself rather than a copy, so writing an element through
		/// this getter changes this item's data.
		/// </summary>
		public ResourceSprite[] AnimationAssets { get { return animationAssets; } }
		/// <summary>
		/// Read-only view of the serialized state name; no setter exists, unlike Kingdom and
		/// PreviewSprite.
		/// </summary>
		public string StateName { get { return stateName; } }

		//auto legacy fix
		private void OnEnable()
		{
			// An empty array has no slot 0 to compare, so the method stops before indexing.
			if( animationAssets.Length < 1 )
				return;

			// GetRegistryEntry is reached only when both sprites report IsValid. If either is
			// invalid, nothing is compared or replaced.
			if ( !animationAssets[0].IsValid || !previewSprite.IsValid )
				return;

			// Guid equality means both references name the same registry entry, so slot 0 takes
			// the previewSprite value. Example: preview resolves to Guid X and the array holds [a
			// (Guid X), b, c]; slot 0 becomes previewSprite while b and c stay as they were.
			if ( animationAssets[0].GetRegistryEntry().Guid == previewSprite.GetRegistryEntry().Guid )
				animationAssets[0] = previewSprite;
		}

		/// <summary>
		/// Static cache shared by every instance and by all the item properties below; it stays
		/// null until EnumRegistry returns a non-null result.
		/// </summary>
		static EmoteVisualsData values;
		public static EmoteVisualsData Values
		{
			get
			{
				// The fetch runs on the first access and again on any later access while the cache
				// is still null. A missing registration is therefore not remembered, and each call
				// retries until GetEnum finds one.
				if( values == null ) values = EnumRegistry.GetEnum<EmoteVisualsData>("6a9a1b8c47b774f188cc0774a26e8a46");
				return values;
			}
		}
	

		/// <summary>
		/// Each static field below caches one item resolved from Values. A null field means either
		/// not yet requested or not yet found.
		/// </summary>
		static EmoteVisualsDataItem iChpy;
		public static EmoteVisualsDataItem IChpy
		{ 
			get
			{
				// The Values check short-circuits, so GetEnumItem is never called while the enum
				// itself is unresolved and the property then returns null. A null lookup result is
				// also not cached, so the next access tries again.
				if( iChpy == null && Values != null ) iChpy = Values.GetEnumItem<EmoteVisualsDataItem>("8dd828c7fab79364e8baa6de4e9984a8");
				return iChpy;
			}
		}


		/// <summary>
		/// Same lazy, retry-on-null pattern as IChpy with a different fixed key. All the properties
		/// that follow repeat it, changing only the field and the key.
		/// </summary>
		static EmoteVisualsDataItem iCtrl;
		public static EmoteVisualsDataItem ICtrl
		{ 
			get
			{
				if( iCtrl == null && Values != null ) iCtrl = Values.GetEnumItem<EmoteVisualsDataItem>("8a7b3f54e67bc1449b6ed255c980f1fd");
				return iCtrl;
			}
		}


		static EmoteVisualsDataItem iCsly;
		public static EmoteVisualsDataItem ICsly
		{ 
			get
			{
				if( iCsly == null && Values != null ) iCsly = Values.GetEnumItem<EmoteVisualsDataItem>("a9c0413aef1e54b40883c1d5d8e57849");
				return iCsly;
			}
		}


		static EmoteVisualsDataItem iCsrp;
		public static EmoteVisualsDataItem ICsrp
		{ 
			get
			{
				if( iCsrp == null && Values != null ) iCsrp = Values.GetEnumItem<EmoteVisualsDataItem>("cb7ca21015b50164e905bc5ffefd53fd");
				return iCsrp;
			}
		}


		static EmoteVisualsDataItem iCtnk;
		public static EmoteVisualsDataItem ICtnk
		{ 
			get
			{
				if( iCtnk == null && Values != null ) iCtnk = Values.GetEnumItem<EmoteVisualsDataItem>("2295826550cbb0044b16a50f56149840");
				return iCtnk;
			}
		}


		static EmoteVisualsDataItem iCsad;
		public static EmoteVisualsDataItem ICsad
		{ 
			get
			{
				if( iCsad == null && Values != null ) iCsad = Values.GetEnumItem<EmoteVisualsDataItem>("ef07703473761af479f896fead3d51a4");
				return iCsad;
			}
		}


		static EmoteVisualsDataItem iCemb;
		public static EmoteVisualsDataItem ICemb
		{ 
			get
			{
				if( iCemb == null && Values != null ) iCemb = Values.GetEnumItem<EmoteVisualsDataItem>("3519182a2409bb441889ac64c61772b8");
				return iCemb;
			}
		}


		/// <summary>
		/// Every item property reaches its key through the shared Values cache, so the first access
		/// to any of them may also trigger the enum fetch.
		/// </summary>
		static EmoteVisualsDataItem iCang;
		public static EmoteVisualsDataItem ICang
		{ 
			get
			{
				if( iCang == null && Values != null ) iCang = Values.GetEnumItem<EmoteVisualsDataItem>("4a5f24bf0d34e894783b319dc1f8e250");
				return iCang;
			}
		}


		static EmoteVisualsDataItem iCtmb;
		public static EmoteVisualsDataItem ICtmb
		{ 
			get
			{
				if( iCtmb == null && Values != null ) iCtmb = Values.GetEnumItem<EmoteVisualsDataItem>("4fc7c31c33e51e442909bf331be235fa");
				return iCtmb;
			}
		}


		static EmoteVisualsDataItem iCclp;
		public static EmoteVisualsDataItem ICclp
		{ 
			get
			{
				if( iCclp == null && Values != null ) iCclp = Values.GetEnumItem<EmoteVisualsDataItem>("3dd92abe8c6f7de429d6660cc5c5b33f");
				return iCclp;
			}
		}


		static EmoteVisualsDataItem iCshk;
		public static EmoteVisualsDataItem ICshk
		{ 
			get
			{
				if( iCshk == null && Values != null ) iCshk = Values.GetEnumItem<EmoteVisualsDataItem>("53837e718e3fd3a438790368c88bfcb8");
				return iCshk;
			}
		}


		static EmoteVisualsDataItem iCwav;
		public static EmoteVisualsDataItem ICwav
		{ 
			get
			{
				if( iCwav == null && Values != null ) iCwav = Values.GetEnumItem<EmoteVisualsDataItem>("6ce91476c5601e84699f33b6837a12a7");
				return iCwav;
			}
		}


		/// <summary>
		/// The SW-prefixed group repeats the same twelve suffixes used by the IC group, each bound
		/// to its own key. Once two caches resolve to the same item, they still hold separate
		/// static references.
		/// </summary>
		static EmoteVisualsDataItem sWhpy;
		public static EmoteVisualsDataItem SWhpy
		{ 
			get
			{
				// Resolution order is fixed: Values first, then GetEnumItem on it. Until the enum
				// is registered, this returns null.
				if( sWhpy == null && Values != null ) sWhpy = Values.GetEnumItem<EmoteVisualsDataItem>("949891d4c609d447c93312ec3e4f3d3a");
				return sWhpy;
			}
		}


		static EmoteVisualsDataItem sWtrl;
		public static EmoteVisualsDataItem SWtrl
		{ 
			get
			{
				if( sWtrl == null && Values != null ) sWtrl = Values.GetEnumItem<EmoteVisualsDataItem>("757d3167347a13b46b79d18bf3a5ddc3");
				return sWtrl;
			}
		}


		static EmoteVisualsDataItem sWsly;
		public static EmoteVisualsDataItem SWsly
		{ 
			get
			{
				if( sWsly == null && Values != null ) sWsly = Values.GetEnumItem<EmoteVisualsDataItem>("748d358e08a3be8459276126f5cb5dff");
				return sWsly;
			}
		}


		static EmoteVisualsDataItem sWsrp;
		public static EmoteVisualsDataItem SWsrp
		{ 
			get
			{
				if( sWsrp == null && Values != null ) sWsrp = Values.GetEnumItem<EmoteVisualsDataItem>("7aff2c68edbe77f4db73a84a77b6a03a");
				return sWsrp;
			}
		}


		static EmoteVisualsDataItem sWtnk;
		public static EmoteVisualsDataItem SWtnk
		{ 
			get
			{
				if( sWtnk == null && Values != null ) sWtnk = Values.GetEnumItem<EmoteVisualsDataItem>("a72a25b6e3898b544a40005dd31b82a3");
				return sWtnk;
			}
		}


		static EmoteVisualsDataItem sWsad;
		public static EmoteVisualsDataItem SWsad
		{ 
			get
			{
				if( sWsad == null && Values != null ) sWsad = Values.GetEnumItem<EmoteVisualsDataItem>("b56df0e82576e3f4d94229ce6079b422");
				return sWsad;
			}
		}


		static EmoteVisualsDataItem sWemb;
		public static EmoteVisualsDataItem SWemb
		{ 
			get
			{
				if( sWemb == null && Values != null ) sWemb = Values.GetEnumItem<EmoteVisualsDataItem>("04a54219ae7aa384e97340deeafd4744");
				return sWemb;
			}
		}


		/// <summary>
		/// Like the others, this cache is written only on a non-null result. After that the key is
		/// not looked up again for the rest of the static lifetime.
		/// </summary>
		static EmoteVisualsDataItem sWang;
		public static EmoteVisualsDataItem SWang
		{ 
			get
			{
				if( sWang == null && Values != null ) sWang = Values.GetEnumItem<EmoteVisualsDataItem>("f93dac4ef8bf743939393196d7e173f9");
				return sWang;
			}
		}


		static EmoteVisualsDataItem sWtmb;
		public static EmoteVisualsDataItem SWtmb
		{ 
			get
			{
				if( sWtmb == null && Values != null ) sWtmb = Values.GetEnumItem<EmoteVisualsDataItem>("7bf85f09c48a56f4e95df29b9791d2c3");
				return sWtmb;
			}
		}


		static EmoteVisualsDataItem sWclp;
		public static EmoteVisualsDataItem SWclp
		{ 
			get
			{
				if( sWclp == null && Values != null ) sWclp = Values.GetEnumItem<EmoteVisualsDataItem>("8ff7d3f810aa80c419f5b32d1f123e3a");
				return sWclp;
			}
		}


		static EmoteVisualsDataItem sWshk;
		public static EmoteVisualsDataItem SWshk
		{ 
			get
			{
				if( sWshk == null && Values != null ) sWshk = Values.GetEnumItem<EmoteVisualsDataItem>("f8aa86c6674bd4f4c9a748ea7c9968df");
				return sWshk;
			}
		}


		static EmoteVisualsDataItem sWwav;
		public static EmoteVisualsDataItem SWwav
		{ 
			get
			{
				if( sWwav == null && Values != null ) sWwav = Values.GetEnumItem<EmoteVisualsDataItem>("864f2e216c0628b46b06645b040beb89");
				return sWwav;
			}
		}


		/// <summary>
		/// The TS-prefixed group again covers the same twelve suffixes, each behind its own static
		/// cache and fixed key.
		/// </summary>
		static EmoteVisualsDataItem tShpy;
		public static EmoteVisualsDataItem TShpy
		{ 
			get
			{
				// Same two-step lazy lookup as the groups above. The key string is compared only
				// inside GetEnumItem and is not interpreted here.
				if( tShpy == null && Values != null ) tShpy = Values.GetEnumItem<EmoteVisualsDataItem>("cb6a4279a01dc0345bad4605d946d674");
				return tShpy;
			}
		}


		static EmoteVisualsDataItem tStrl;
		public static EmoteVisualsDataItem TStrl
		{ 
			get
			{
				if( tStrl == null && Values != null ) tStrl = Values.GetEnumItem<EmoteVisualsDataItem>("2f4be98f297d0fd4199a236d78839471");
				return tStrl;
			}
		}


		static EmoteVisualsDataItem tSsly;
		public static EmoteVisualsDataItem TSsly
		{ 
			get
			{
				if( tSsly == null && Values != null ) tSsly = Values.GetEnumItem<EmoteVisualsDataItem>("7e8d483f228b0884c9d933a926e0bf2c");
				return tSsly;
			}
		}


		static EmoteVisualsDataItem tSsrp;
		public static EmoteVisualsDataItem TSsrp
		{ 
			get
			{
				if( tSsrp == null && Values != null ) tSsrp = Values.GetEnumItem<EmoteVisualsDataItem>("19b4ce5603bb7f44cbb65d25fb7ee264");
				return tSsrp;
			}
		}


		static EmoteVisualsDataItem tStnk;
		public static EmoteVisualsDataItem TStnk
		{ 
			get
			{
				if( tStnk == null && Values != null ) tStnk = Values.GetEnumItem<EmoteVisualsDataItem>("329cb811dd3327148a96e686e59a0615");
				return tStnk;
			}
		}


		static EmoteVisualsDataItem tSsad;
		public static EmoteVisualsDataItem TSsad
		{ 
			get
			{
				if( tSsad == null && Values != null ) tSsad = Values.GetEnumItem<EmoteVisualsDataItem>("5d5f48d3d3e5976458ecfd34756bf266");
				return tSsad;
			}
		}


		static EmoteVisualsDataItem tSemb;
		public static EmoteVisualsDataItem TSemb
		{ 
			get
			{
				if( tSemb == null && Values != null ) tSemb = Values.GetEnumItem<EmoteVisualsDataItem>("b31d3d9413024554682e83551780e600");
				return tSemb;
			}
		}


		/// <summary>
		/// Nothing here checks that the resolved item's Kingdom or StateName match the property it
		/// was fetched through. The key alone decides which item is returned.
		/// </summary>
		static EmoteVisualsDataItem tSang;
		public static EmoteVisualsDataItem TSang
		{ 
			get
			{
				if( tSang == null && Values != null ) tSang = Values.GetEnumItem<EmoteVisualsDataItem>("8abaac624edb56b44aca6eb54ec32c58");
				return tSang;
			}
		}


		static EmoteVisualsDataItem tStmb;
		public static EmoteVisualsDataItem TStmb
		{ 
			get
			{
				if( tStmb == null && Values != null ) tStmb = Values.GetEnumItem<EmoteVisualsDataItem>("a61bb61dcaba83e4d8fb0370f6f69d42");
				return tStmb;
			}
		}


		static EmoteVisualsDataItem tSclp;
		public static EmoteVisualsDataItem TSclp
		{ 
			get
			{
				if( tSclp == null && Values != null ) tSclp = Values.GetEnumItem<EmoteVisualsDataItem>("67fe7e9e7a063654b8cedf60cc8d8973");
				return tSclp;
			}
		}


		static EmoteVisualsDataItem tSshk;
		public static EmoteVisualsDataItem TSshk
		{ 
			get
			{
				if( tSshk == null && Values != null ) tSshk = Values.GetEnumItem<EmoteVisualsDataItem>("f6b18ac99b9131045a574cc2504b07ea");
				return tSshk;
			}
		}


		static EmoteVisualsDataItem tSwav;
		public static EmoteVisualsDataItem TSwav
		{ 
			get
			{
				if( tSwav == null && Values != null ) tSwav = Values.GetEnumItem<EmoteVisualsDataItem>("9067406bfeb8a344d808b5805bed93ae");
				return tSwav;
			}
		}


		/// <summary>
		/// The WP-prefixed group is the fourth and last set of twelve, bringing the static item
		/// properties to forty-eight.
		/// </summary>
		static EmoteVisualsDataItem wPhpy;
		public static EmoteVisualsDataItem WPhpy
		{ 
			get
			{
				// As with every property here, a non-null Values with an unknown key yields null.
				// That result is left uncached, so the lookup is attempted again on the next read.
				if( wPhpy == null && Values != null ) wPhpy = Values.GetEnumItem<EmoteVisualsDataItem>("5461d66a223ef934d805542c3bfa9bf5");
				return wPhpy;
			}
		}


		static EmoteVisualsDataItem wPtrl;
		public static EmoteVisualsDataItem WPtrl
		{ 
			get
			{
				if( wPtrl == null && Values != null ) wPtrl = Values.GetEnumItem<EmoteVisualsDataItem>("75a402e50a90b5c46a225787b2dca894");
				return wPtrl;
			}
		}


		static EmoteVisualsDataItem wPsly;
		public static EmoteVisualsDataItem WPsly
		{ 
			get
			{
				if( wPsly == null && Values != null ) wPsly = Values.GetEnumItem<EmoteVisualsDataItem>("852f263fe08764e41a41a7100a644d15");
				return wPsly;
			}
		}


		static EmoteVisualsDataItem wPsrp;
		public static EmoteVisualsDataItem WPsrp
		{ 
			get
			{
				if( wPsrp == null && Values != null ) wPsrp = Values.GetEnumItem<EmoteVisualsDataItem>("394bbe5ccec1a5b4abdbcf482a5615a4");
				return wPsrp;
			}
		}


		static EmoteVisualsDataItem wPtnk;
		public static EmoteVisualsDataItem WPtnk
		{ 
			get
			{
				if( wPtnk == null && Values != null ) wPtnk = Values.GetEnumItem<EmoteVisualsDataItem>("ed6ae9445ff787241b99e844bfcdeb4c");
				return wPtnk;
			}
		}


		static EmoteVisualsDataItem wPsad;
		public static EmoteVisualsDataItem WPsad
		{ 
			get
			{
				if( wPsad == null && Values != null ) wPsad = Values.GetEnumItem<EmoteVisualsDataItem>("0277f8678b9e6ab468b92123add9c91d");
				return wPsad;
			}
		}


		static EmoteVisualsDataItem wPemb;
		public static EmoteVisualsDataItem WPemb
		{ 
			get
			{
				if( wPemb == null && Values != null ) wPemb = Values.GetEnumItem<EmoteVisualsDataItem>("16011df9a6a5c03408f719d3dde5bf28");
				return wPemb;
			}
		}


		static EmoteVisualsDataItem wPang;
		public static EmoteVisualsDataItem WPang
		{ 
			get
			{
				if( wPang == null && Values != null ) wPang = Values.GetEnumItem<EmoteVisualsDataItem>("802d351d9b930d14da13edfd080af204");
				return wPang;
			}
		}


		static EmoteVisualsDataItem wPtmb;
		public static EmoteVisualsDataItem WPtmb
		{ 
			get
			{
				if( wPtmb == null && Values != null ) wPtmb = Values.GetEnumItem<EmoteVisualsDataItem>("6fa691f514739e94d9abab2d35d11964");
				return wPtmb;
			}
		}


		static EmoteVisualsDataItem wPclp;
		public static EmoteVisualsDataItem WPclp
		{ 
			get
			{
				if( wPclp == null && Values != null ) wPclp = Values.GetEnumItem<EmoteVisualsDataItem>("c30b9b5f9e421814ca52eff610b890a6");
				return wPclp;
			}
		}


		static EmoteVisualsDataItem wPshk;
		public static EmoteVisualsDataItem WPshk
		{ 
			get
			{
				if( wPshk == null && Values != null ) wPshk = Values.GetEnumItem<EmoteVisualsDataItem>("ec530d8ed67345e48978a67c14e1df72");
				return wPshk;
			}
		}


		static EmoteVisualsDataItem wPwav;
		public static EmoteVisualsDataItem WPwav
		{ 
			get
			{
				// This last property follows the identical pattern. Adding another item means
				// adding a static field plus a getter with its own key in the same form.
				if( wPwav == null && Values != null ) wPwav = Values.GetEnumItem<EmoteVisualsDataItem>("42ae752fb627a7e4285bc085f63c4974");
				return wPwav;
			}
		}


	}
}
