/*
 * RegisterTweakableObject walks an object's methods and fields by reflection and hands each match
 * to AddTweakAction or AddEnumField, which build their UI through AddItem. AddItem creates the
 * category and group objects on first need and records the group in groups. The groups dictionary
 * is the only state here: scene scans add to it, and Update and UnregisterTweakableObject take
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelsara.Framework.Core.ServiceLocator;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// The panel holds, under a child per category and one per registered object, a button for
    /// each tweak action and a dropdown for each tweakable enum field. Objects of a
    /// [TweakableClass] type in the scene are registered when a scene has loaded; a destroyed
    /// object leaves the panel. Registers itself as the tweak panel service.
    /// </summary>
    public class TweakPanelService : MonoBehaviour, ITweakPanelService
    {
        /// <summary>
        /// Private members of base classes are not returned with these flags, so only members
        /// declared on the type itself, or inherited as public or protected, get items.
        /// </summary>
        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// An object gets an entry only once an item is added, so an object with no matching
        /// members is walked again on every later scan without adding anything.
        /// </summary>
        private readonly Dictionary<object, GameObject> groups = new Dictionary<object, GameObject>();

        private void Awake()
        {
            Service<ITweakPanelService>.Register(this, true);
            // Paired with the removal in OnDestroy, so a destroyed panel stops receiving scene
            // loads.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void Start()
        {
            // A second scan of the same objects is harmless, because RegisterTweakableObject skips
            // any object that already has a group.
            RegisterSceneObjects();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void Update()
        {
            // The ToList snapshot lets entries be removed during the loop. Unity's == makes a
            // destroyed object equal null even though the key reference is still alive; plain C#
            // objects never match.
            foreach (object target in groups.Keys.Where(t => t is UnityEngine.Object o && o == null).ToList())
            {
                UnregisterTweakableObject(target);
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            RegisterSceneObjects();
        }

        private void RegisterSceneObjects()
        {
            // The default FindObjectsOfType skips inactive objects, so they are registered only by
            // a later scan that finds them active.
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.GetType().IsDefined(typeof(TweakableClassAttribute), true))
                {
                    RegisterTweakableObject(behaviour);
                }
            }
        }

        public void RegisterTweakableObject(object instance)
        {
            if (groups.ContainsKey(instance))
            {
                return;
            }

            foreach (MethodInfo method in instance.GetType().GetMethods(MEMBERS))
            {
                if (method.IsDefined(typeof(TweakActionAttribute), true) && method.GetParameters().Length == 0)
                {
                    AddTweakAction(instance, (Action)Delegate.CreateDelegate(typeof(Action), instance, method), method.Name);
                }
            }

            foreach (FieldInfo field in instance.GetType().GetFields(MEMBERS))
            {
                // Marked fields that are not enums are ignored.
                if (field.IsDefined(typeof(TweakableFieldAttribute), true) && field.FieldType.IsEnum)
                {
                    AddEnumField(instance, field);
                }
            }
        }

        public void UnregisterTweakableObject(object instance)
        {
            GameObject group;
            if (groups.TryGetValue(instance, out group))
            {
                // Destroy takes effect later, but the key is removed now, so registering again
                // builds a fresh group. An emptied category object stays.
                Destroy(group);
                groups.Remove(instance);
            }
        }

        public void AddTweakAction(object target, Action action, string name)
        {
            TweakAction tweakAction = new TweakAction(target, action, name);
            AddItem<Button>(target, name).onClick.AddListener(() => tweakAction.Action());
        }

        public bool IsOpen()
        {
            // A disabled parent also makes the panel count as closed.
            return gameObject.activeInHierarchy;
        }

        private void AddEnumField(object target, FieldInfo field)
        {
            // Option i shows values[i], and the listener writes values[index] back; for enum { A =
            // 0, B = 5 }, picking option 1 sets B.
            Array values = Enum.GetValues(field.FieldType);
            TMP_Dropdown dropdown = AddItem<TMP_Dropdown>(target, field.Name);
            foreach (object value in values)
            {
                dropdown.options.Add(new TMP_Dropdown.OptionData(value.ToString()));
            }

            dropdown.value = Array.IndexOf(values, field.GetValue(target));
            // Never null here, since only fields that passed the IsDefined check reach this
            // method.
            dropdown.interactable = !field.GetCustomAttribute<TweakableFieldAttribute>().IsReadOnly;
            dropdown.onValueChanged.AddListener(index => field.SetValue(target, values.GetValue(index)));
        }

        /// <summary>
        /// Adds an item under the target's group, which goes under its category.
        /// </summary>
        private T AddItem<T>(object target, string name) where T : Component
        {
            GameObject group;
            if (!groups.TryGetValue(target, out group))
            {
                TweakableClassAttribute attribute = target.GetType().GetCustomAttribute<TweakableClassAttribute>(true);
                // Objects registered directly without the attribute go to the default category.
                string category = attribute != null ? attribute.CategoryName : TweakableClassAttribute.DEFAULT_CATEGORY_NAME;
                Transform categoryRoot = transform.Find(category);
                if (categoryRoot == null)
                {
                    categoryRoot = new GameObject(category).transform;
                    categoryRoot.SetParent(transform, false);
                }

                // Two instances of one type get sibling groups with the same name; only the
                // dictionary tells them apart.
                group = new GameObject(target.GetType().Name);
                group.transform.SetParent(categoryRoot, false);
                groups[target] = group;
            }

            T item = new GameObject(name).AddComponent<T>();
            item.transform.SetParent(group.transform, false);
            return item;
        }
    }
}
