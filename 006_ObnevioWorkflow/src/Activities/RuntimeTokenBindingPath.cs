/*
 * Parses a dotted binding path and evaluates it by reflection against an object. The first segment
 * names an activity and each later segment names a member. A later segment is read as one of three
 * forms: a method call with zero or one string argument, an indexed property read through the
 * value's default member, or a plain property that may be followed by a tilde and a special
 * function name. Accessors expose and rewrite the activity name and the first property segment, so
 * a caller can retarget a path before evaluating it.
 */
using System;
using System.Reflection;
using System.Linq;


namespace Obnevio.Workflow.Activities
{
    public class RuntimeTokenBindingPath
    {
        #region Construction

        public RuntimeTokenBindingPath(string bindingPath)
        {
            // Splits on every dot, including dots inside a method argument or index, so
            // 'Act.Find(a.b)' gives three parts. A null path throws here.
            parts = bindingPath.Split(TokenBindingChar);
        }

        #endregion //Construction

        #region Members

        #region Constants

        public const char TokenBindingChar = '.';
        public const string TokenBindingCharMethodOpen = "(";
        public const string TokenBindingCharMethodClose = ")";
        public const string TokenBindingCharIndexOpen = "[";
        public const string TokenBindingCharIndexClose = "]";

        public const char SpecialFunctionChar = '~';

        #endregion //Constants

        public int Count { get { return parts.Length; } }

        /// <summary>
        /// A usable path needs the activity name plus at least one member segment. ActivityProperty
        /// and the index helpers read parts[1], so they throw on a one-part path.
        /// </summary>
        public bool IsValid { get { return parts.Length >= 2; } }

        public string ActivityName 
        {
            get
            {
                return parts[0];
            }
            set
            {
                parts[0] = value;
            }
        }
        public string ActivityProperty 
        {
            get
            {
                return parts[1];
            }
            set
            {
                parts[1] = value;
            }
        }

        public string ActivityPropertyWithoutIndex
        {
            get
            {
                // For 'Items[3]' this returns 'Items', and ActivityPropertyIndex returns '[3]'
                // with the brackets included.
                if (IsActivityPropertyIndexed)
                    return ActivityProperty.Substring(0, parts[1].IndexOf(TokenBindingCharIndexOpen));
                else
                    return ActivityProperty;
            }
        }
        public string ActivityPropertyIndex
        {
            get
            {
                if (IsActivityPropertyIndexed)
                    return ActivityProperty.Substring(parts[1].IndexOf(TokenBindingCharIndexOpen));
                else
                    return string.Empty;
            }
        }
        public bool IsActivityPropertyIndexed
        {
            get
            {
                // Needs a '[' anywhere in the segment and a ']' as its last character.
                return parts[1].Contains(TokenBindingCharIndexOpen) && parts[1].EndsWith(TokenBindingCharIndexClose);
            }
        }

        public string GetPart(int index)
        {
            return parts[index];
        }

        public void ChangeActivityProperty(string newProperty, bool keepIndexOrMethod)
        {
            // Keeps only an index suffix: 'Items[3]' changed to 'Values' becomes 'Values[3]'. A
            // method-call suffix is dropped, because ActivityPropertyIndex returns empty for it.
            if (keepIndexOrMethod)
                ActivityProperty = newProperty + ActivityPropertyIndex;
            else
                ActivityProperty = newProperty;
        }

        internal object GetValue(object activity)
        {
            // Starts at 1 because parts[0] is the activity name, and the caller passes that
            // activity in as the starting object. Each segment replaces the current object. A null
            // result ends the walk and is returned.
            int i = 1;
            object currentActivity = activity;
            while (i < parts.Length && currentActivity != null)
            {
                //Record the current activity type so that I can find the type below.
                Type childType = currentActivity.GetType();
                string property = parts[i++];

                int pos = property.IndexOf(TokenBindingCharMethodOpen);
                if (pos >= 0 && property.EndsWith(TokenBindingCharMethodClose))
                {
                    // For 'Find(abc)', pos is 4, argStart is 5 and argLength is 3, so parameter is
                    // 'abc' and method is 'Find'. Empty parentheses pick a parameterless method.
                    // Otherwise the method must take one parameter that a string can be assigned
                    // to.
                    int argStart = pos + 1;
                    int argLength = property.Length - argStart - 1;
                    string parameter = property.Substring(argStart, property.Length - argStart - 1);
                    string method = property.Substring(0, argStart - 1);
                    //Found the member as a method.
                    MethodInfo methodInfo = childType.GetMethods().FirstOrDefault(m => m.Name == method
                        && (argLength == 0 ? m.GetParameters().Length == 0
                            : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(string))));
                    // If no matching method exists, the current object stays unchanged and the
                    // walk moves on to the next segment.
                    if (methodInfo != null)
                    {
                        if (argLength == 0)
                        {
                            currentActivity = methodInfo.Invoke(currentActivity, new object[] { });
                                //Get the value, keep going.
                        }
                        else
                        {
                            currentActivity = methodInfo.Invoke(currentActivity, new object[] { parameter });
                                //Get the value, keep going.
                        }
                    }
                }
                else if (property.IndexOf(TokenBindingCharIndexOpen) >= 0 && property.EndsWith(TokenBindingCharIndexClose))
                {
                    // For 'Items[3]', the Items property is read, then that value's default
                    // property is called with the string '3'. If either lookup fails, the current
                    // object stays unchanged.
                    pos = property.IndexOf(TokenBindingCharIndexOpen);
                    int indexStart = pos + 1;
                    string indexStr = property.Substring(indexStart, property.Length - indexStart - 1);
                    string prop = property.Substring(0, indexStart - 1);
                    PropertyInfo parentProp = childType.GetProperty(prop);
                    if (parentProp != null)
                    {
                        object var = parentProp.GetValue(currentActivity, null);
                        if (var != null)
                        {
                            MemberInfo[] pMembers = var.GetType().GetDefaultMembers();

                            for (int j = 0; j < pMembers.Length; j++)
                            {
                                if (pMembers[j].MemberType == MemberTypes.Property)
                                {
                                    if (null == (parentProp = pMembers[j] as PropertyInfo))
                                        break;
                                    currentActivity = parentProp.GetValue(var, new object[] { indexStr });
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A segment such as 'Code~FindErrorCode' reads Code and then passes the value
                    // through the named special function. An unknown name gives no function, so
                    // the raw value is used.
                    int specialPos = property.IndexOf(SpecialFunctionChar);
                    Func<object, object> specialFunc = null;
                    if (specialPos > -1)
                    {
                        string specialFuncName = property.Substring(specialPos + 1);
                        property = property.Substring(0, specialPos);
                        specialFunc = this.FindSpecialFunc(specialFuncName);
                    }

                    //Found the member as a property field.
                    PropertyInfo prop = childType.GetProperty(property);
                    // An unknown property stops the walk and returns the object reached so far,
                    // not null.
                    if (null == prop)
                        break;

                    //Get the value, keep going.
                    currentActivity = prop.GetValue(currentActivity, null);
                    if (specialFunc != null)
                    {
                        currentActivity = specialFunc(currentActivity);
                    }
                }
            }
            return currentActivity;
        }

        private Func<object, object> FindSpecialFunc(string specialFuncName)
        {
            // FindErrorCode is the only name recognized here.
            switch (specialFuncName)
            {
                case "FindErrorCode":
                    return SpecialBindingFunction.FindErrorCode;
                default:
                    return null;
            }
        }

        #endregion
        
        private string[] parts;
    }
}
