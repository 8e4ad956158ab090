namespace Obnevio.Serialization
{
    using System;
    using System.CodeDom;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Writes a value as the code that builds it again: an object marked PrimitiveSerializable
    /// is created and each of its public read/write properties assigned, recursively. Values of
    /// primitive types are literals; Guid, DateTime, TimeSpan and value types with a type
    /// converter ("special primitives") are rebuilt from their invariant text or ticks; enums are
    /// field references; arrays, lists and dictionaries are filled item by item, each item built
    /// in a variable named by the ITypeVariableProvider service. The target of the code is the
    /// ExpressionContext the caller pushes, owned by the value. A property whose value none of
    /// this can write is left out.
    /// </summary>
    public class DefaultCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// An empty line between the statements of two values.
        /// </summary>
        protected static readonly CodeStatement BlankLine = new CodeSnippetStatement(string.Empty);

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeExpression target = Target(manager, value);
            CodeStatementCollection statements = new CodeStatementCollection();
            if (target == null)
            {
                return statements;
            }
            Type type = value == null ? null : value.GetType();
            // Arrays of special primitives pass the next test and are written as one array
            // creation before the collection branch is reached.
            if (value == null || IsPrimitive(type))
            {
                statements.Add(new CodeAssignStatement(target, MakePrimitiveExpression(value)));
            }
            else if (IsSpecialPrimitiveType(type))
            {
                statements.Add(new CodeAssignStatement(target, CreateSpecialPrimitiveType(type, value)));
            }
            else if (IsEnumType(type))
            {
                statements.Add(new CodeAssignStatement(target, CreateEnumReference(type, value)));
            }
            else if (IsSerializableArray(type) || IsSerializableList(type) || IsSerializableDictionary(type))
            {
                statements.AddRange(SerializeCollection(manager, target, type, value));
            }
            else
            {
                statements.Add(new CodeAssignStatement(target, new CodeObjectCreateExpression(type)));
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // GetGetMethod and GetSetMethod return only public accessors, so a property
                    // needs a public get and a public set. Indexers are skipped.
                    if (property.GetGetMethod() == null || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    object propertyValue = property.GetValue(value, null);
                    Type serializerType = null;
                    // The serializer is chosen by the runtime type of the value, not the declared
                    // type of the property. A non-null value with no serializer leaves the
                    // property out.
                    if (propertyValue != null && !TryGetSerializer(propertyValue.GetType(), out serializerType))
                    {
                        continue;
                    }
                    // A null value goes through this serializer and becomes "target = null": the
                    // pushed owner is null and so is the value, so the target matches.
                    CodeDomSerializer serializer = propertyValue == null ? this : (CodeDomSerializer)Activator.CreateInstance(serializerType);
                    CodeExpression propertyTarget = new CodePropertyReferenceExpression(target, property.Name);
                    // The context is owned by the property value so the chosen serializer finds
                    // its target; it is popped in finally so a throwing serializer leaves the
                    // stack as it was.
                    manager.Context.Push(new ExpressionContext(propertyTarget, property.PropertyType, propertyValue));
                    try
                    {
                        statements.AddRange((CodeStatementCollection)serializer.Serialize(manager, propertyValue));
                    }
                    finally
                    {
                        manager.Context.Pop();
                    }
                }
                // Each object's statements end with an empty line.
                statements.Add(BlankLine);
            }
            return statements;
        }

        #region Kinds of types

        /// <summary>
        /// A type written as a literal: the primitive types, string and decimal.
        /// </summary>
        public static bool IsPrimitive(Type type)
        {
            // Type.IsPrimitive excludes string and decimal, so they are added here.
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
        }

        /// <summary>
        /// Guid, DateTime, TimeSpan or a value type with its own type converter, and arrays and
        /// lists of those.
        /// </summary>
        public static bool IsSpecialPrimitiveType(Type type)
        {
            Type itemType = ItemType(type);
            // An array or list counts as its item type, so Guid[] is special. The inequality
            // guards against a type that is its own item type, which would recurse without end.
            if (itemType != null && itemType != type)
            {
                return IsSpecialPrimitiveType(itemType);
            }
            if (type == typeof(Guid) || type == typeof(DateTime) || type == typeof(TimeSpan))
            {
                return true;
            }
            // Enums, primitives and decimal are excluded even when they have converters; they are
            // written as literals or field references.
            if (!type.IsValueType || type.IsEnum || type.IsPrimitive || type == typeof(decimal))
            {
                return false;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            // The plain base TypeConverter is refused; the converter must also convert both to and
            // from string, because the value is written as text and read back from it.
            return converter.GetType() != typeof(TypeConverter) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        public static bool IsEnumType(Type type)
        {
            return type.IsEnum;
        }

        /// <summary>
        /// A type whose values this serializer can write: primitives, special primitives, enums,
        /// their arrays, lists and dictionaries, and classes marked PrimitiveSerializable that
        /// can be created without arguments.
        /// </summary>
        public static bool CanBeSerialized(Type type)
        {
            if (IsPrimitive(type) || IsSpecialPrimitiveType(type) || IsEnumType(type))
            {
                return true;
            }
            if (IsSerializableArray(type) || IsSerializableList(type) || IsSerializableDictionary(type))
            {
                return true;
            }
            // GetConstructor finds only public constructors; generated code calls "new T()", so
            // the class must be concrete with a public parameterless constructor. The attribute
            // may be inherited.
            return !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
                && type.IsDefined(typeof(PrimitiveSerializableAttribute), true);
        }

        public static bool IsPrimitiveArray(Type type)
        {
            // Only one-dimensional arrays qualify.
            return type.IsArray && type.GetArrayRank() == 1 && IsLiteral(type.GetElementType());
        }

        public static bool IsPrimitiveList(Type type)
        {
            Type itemType = ListItemType(type);
            return itemType != null && IsLiteral(itemType);
        }

        public static bool IsSerializableArray(Type type)
        {
            Type itemSerializer;
            return IsPrimitiveArray(type) || TryIsSerializableArray(type, out itemSerializer);
        }

        public static bool IsSerializableList(Type type)
        {
            Type itemSerializer;
            return IsPrimitiveList(type) || TryIsSerializableList(type, out itemSerializer);
        }

        public static bool IsSerializableDictionary(Type type)
        {
            Type keySerializer;
            Type itemSerializer;
            return TryIsSerializableDictionary(type, out keySerializer, out itemSerializer);
        }

        /// <summary>
        /// True for a one-dimensional array whose items can be serialized; gives their serializer.
        /// </summary>
        protected static bool TryIsSerializableArray(Type type, out Type itemSerializer)
        {
            itemSerializer = null;
            return type.IsArray && type.GetArrayRank() == 1 && TryGetSerializer(type.GetElementType(), out itemSerializer);
        }

        /// <summary>
        /// True for a list (IList with one type argument) whose items can be serialized.
        /// </summary>
        protected static bool TryIsSerializableList(Type type, out Type itemSerializer)
        {
            itemSerializer = null;
            Type itemType = ListItemType(type);
            return itemType != null && TryGetSerializer(itemType, out itemSerializer);
        }

        /// <summary>
        /// True for an IDictionary whose keys and values can be serialized.
        /// </summary>
        protected static bool TryIsSerializableDictionary(Type type, out Type keySerializer, out Type itemSerializer)
        {
            keySerializer = null;
            itemSerializer = null;
            Type dictionary = GenericInterface(type, typeof(IDictionary<,>));
            // Both the generic and the non-generic interface are required: the generic one gives
            // the key and value types, and entries are read as DictionaryEntry.
            return dictionary != null && typeof(IDictionary).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
                && TryGetSerializer(dictionary.GetGenericArguments()[0], out keySerializer)
                && TryGetSerializer(dictionary.GetGenericArguments()[1], out itemSerializer);
        }

        #endregion

        #region Expressions

        public static CodePrimitiveExpression MakePrimitiveExpression(object value)
        {
            return new CodePrimitiveExpression(value);
        }

        /// <summary>
        /// A reference to the enum value: its field, the fields of its flags joined with |, or
        /// a cast of its number.
        /// </summary>
        public static CodeExpression CreateEnumReference(Type type, object value)
        {
            CodeTypeReferenceExpression enumType = new CodeTypeReferenceExpression(type);
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                return new CodeFieldReferenceExpression(enumType, name);
            }
            // An unnamed negative value of a signed enum makes this conversion throw
            // OverflowException.
            ulong bits = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            if (type.IsDefined(typeof(FlagsAttribute), false))
            {
                CodeExpression result = null;
                ulong covered = 0;
                foreach (string flag in Enum.GetNames(type))
                {
                    ulong flagBits = Convert.ToUInt64(Enum.Parse(type, flag), CultureInfo.InvariantCulture);
                    // Enum.GetNames lists names by value, so single bits come before composites. A
                    // flag is taken if it is non-zero, wholly inside the value and not already
                    // covered. Example: A=1, B=2, AB=3, C=4 and value 7 give A | B | C, with AB
                    // skipped.
                    if (flagBits != 0 && (bits & flagBits) == flagBits && (covered & flagBits) != flagBits)
                    {
                        covered |= flagBits;
                        CodeExpression field = new CodeFieldReferenceExpression(enumType, flag);
                        result = result == null ? field : new CodeBinaryOperatorExpression(result, CodeBinaryOperatorType.BitwiseOr, field);
                    }
                }
                // Flags that leave bits uncovered fall back to a cast: value 9 with only A=1
                // defined becomes (T)9.
                if (result != null && covered == bits)
                {
                    return result;
                }
            }
            // The number keeps the enum's underlying type, so a byte enum writes a byte literal.
            object number = Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture);
            return new CodeCastExpression(type, new CodePrimitiveExpression(number));
        }

        /// <summary>
        /// The expression that rebuilds a special primitive value (or an array of them).
        /// </summary>
        public static CodeExpression CreateSpecialPrimitiveType(Type type, object value)
        {
            if (type.IsArray)
            {
                Array array = (Array)value;
                return new CodeArrayCreateExpression(type, array.Cast<object>().Select(item => CreateSpecialPrimitiveType(type.GetElementType(), item)).ToArray());
            }
            if (value is Guid)
            {
                return new CodeObjectCreateExpression(type, new CodePrimitiveExpression(value.ToString()));
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                // Ticks and Kind together rebuild the same instant and kind, with no culture
                // involved.
                return new CodeObjectCreateExpression(type, new CodePrimitiveExpression(date.Ticks),
                    new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DateTimeKind)), date.Kind.ToString()));
            }
            if (value is TimeSpan)
            {
                return new CodeObjectCreateExpression(type, new CodePrimitiveExpression(((TimeSpan)value).Ticks));
            }
            // (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString("text")
            CodeExpression converter = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(TypeDescriptor)), "GetConverter", new CodeTypeOfExpression(type));
            // The text is made with the invariant culture and parsed back with it, so the cultures
            // of the writing and the running machine do not matter.
            CodeExpression text = new CodePrimitiveExpression(TypeDescriptor.GetConverter(type).ConvertToInvariantString(value));
            return new CodeCastExpression(type, new CodeMethodInvokeExpression(converter, "ConvertFromInvariantString", text));
        }

        #endregion

        #region Collections

        /// <summary>
        /// The statements that fill the list the pushed ExpressionContext (owned by the value)
        /// refers to; none without that context.
        /// </summary>
        public static object SerializeList(IDesignerSerializationManager manager, object value)
        {
            CodeExpression target = Target(manager, value);
            // A null collection gives no statements, whereas Serialize writes a null assignment.
            if (target == null || value == null)
            {
                return new CodeStatementCollection();
            }
            return SerializeCollection(manager, target, value.GetType(), value);
        }

        /// <summary>
        /// Creates the list and adds each item, built in its own variable by the item serializer.
        /// </summary>
        protected static object InternalSerializeList(IDesignerSerializationManager manager, CodeExpression propRef, Type listType, Type itemSerializer, IList list)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            statements.Add(new CodeAssignStatement(propRef, new CodeObjectCreateExpression(listType)));
            // One serializer instance is made and used for every item.
            CodeDomSerializer serializer = (CodeDomSerializer)Activator.CreateInstance(itemSerializer);
            Type itemType = ListItemType(listType);
            foreach (object item in list)
            {
                CodeExpression variable = SerializeToVariable(manager, serializer, itemType, item, statements);
                statements.Add(new CodeMethodInvokeExpression(propRef, "Add", variable));
            }
            return statements;
        }

        /// <summary>
        /// Creates the dictionary and adds each entry, key and value built in variables.
        /// </summary>
        protected static object InternalSerializeDictionary(IDesignerSerializationManager manager, CodeExpression propRef, Type dictionaryType, Type keySerializer, Type itemSerializer, IDictionary dictionary)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            statements.Add(new CodeAssignStatement(propRef, new CodeObjectCreateExpression(dictionaryType)));
            CodeDomSerializer keys = (CodeDomSerializer)Activator.CreateInstance(keySerializer);
            CodeDomSerializer values = (CodeDomSerializer)Activator.CreateInstance(itemSerializer);
            // Entries are written in the order the dictionary enumerates them.
            Type[] types = GenericInterface(dictionaryType, typeof(IDictionary<,>)).GetGenericArguments();
            foreach (DictionaryEntry entry in dictionary)
            {
                CodeExpression key = SerializeToVariable(manager, keys, types[0], entry.Key, statements);
                CodeExpression value = SerializeToVariable(manager, values, types[1], entry.Value, statements);
                statements.Add(new CodeMethodInvokeExpression(propRef, "Add", key, value));
            }
            return statements;
        }

        private static CodeStatementCollection SerializeCollection(IDesignerSerializationManager manager, CodeExpression target, Type type, object value)
        {
            Type itemSerializer;
            Type keySerializer;
            // Literal arrays and lists are written inline without variables, e.g. new int[] { 1,
            // 2, 3 }. A list is created first and then filled by Add.
            if (IsPrimitiveArray(type) || IsPrimitiveList(type))
            {
                CodeStatementCollection statements = new CodeStatementCollection();
                Type itemType = ItemType(type);
                IEnumerable<CodeExpression> items = ((IEnumerable)value).Cast<object>().Select(item => Literal(itemType, item));
                if (type.IsArray)
                {
                    statements.Add(new CodeAssignStatement(target, new CodeArrayCreateExpression(type, items.ToArray())));
                }
                else
                {
                    statements.Add(new CodeAssignStatement(target, new CodeObjectCreateExpression(type)));
                    foreach (CodeExpression item in items)
                    {
                        statements.Add(new CodeMethodInvokeExpression(target, "Add", item));
                    }
                }
                return statements;
            }
            if (TryIsSerializableArray(type, out itemSerializer))
            {
                Array array = (Array)value;
                CodeStatementCollection statements = new CodeStatementCollection();
                // The array is created at its length and each index assigned: length 3 gives new
                // T[3], then [0], [1] and [2].
                statements.Add(new CodeAssignStatement(target, new CodeArrayCreateExpression(type, array.Length)));
                CodeDomSerializer serializer = (CodeDomSerializer)Activator.CreateInstance(itemSerializer);
                for (int i = 0; i < array.Length; i++)
                {
                    CodeExpression variable = SerializeToVariable(manager, serializer, type.GetElementType(), array.GetValue(i), statements);
                    statements.Add(new CodeAssignStatement(new CodeArrayIndexerExpression(target, new CodePrimitiveExpression(i)), variable));
                }
                return statements;
            }
            if (TryIsSerializableList(type, out itemSerializer))
            {
                return (CodeStatementCollection)InternalSerializeList(manager, target, type, itemSerializer, (IList)value);
            }
            if (TryIsSerializableDictionary(type, out keySerializer, out itemSerializer))
            {
                return (CodeStatementCollection)InternalSerializeDictionary(manager, target, type, keySerializer, itemSerializer, (IDictionary)value);
            }
            return new CodeStatementCollection();
        }

        /// <summary>
        /// Declares a variable named by the ITypeVariableProvider service and serializes the value
        /// into it; returns the variable.
        /// </summary>
        private static CodeExpression SerializeToVariable(IDesignerSerializationManager manager, CodeDomSerializer serializer, Type type, object value, CodeStatementCollection statements)
        {
            // The service is needed only when an item is written, so an empty collection never
            // throws here.
            ITypeVariableProvider names = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));
            if (names == null)
            {
                throw new InvalidOperationException("No ITypeVariableProvider service names the variables of the generated code.");
            }
            string name = names.RequestName(type);
            // The variable is declared without a value; the item serializer's statements assign it
            // before it is used.
            statements.Add(new CodeVariableDeclarationStatement(type, name));
            CodeVariableReferenceExpression variable = new CodeVariableReferenceExpression(name);
            // The item is the owner of the context so the item serializer finds its target.
            manager.Context.Push(new ExpressionContext(variable, type, value));
            try
            {
                statements.AddRange((CodeStatementCollection)serializer.Serialize(manager, value));
            }
            finally
            {
                manager.Context.Pop();
            }
            return variable;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Owner and value are compared by reference, so a caller must pass the very object (for a
        /// value type, the same box) it pushed as the owner; otherwise nothing is written.
        /// </summary>
        private static CodeExpression Target(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            ExpressionContext context = manager.Context.Current as ExpressionContext;
            return context != null && context.Owner == value ? context.Expression : null;
        }

        private static CodeExpression Literal(Type type, object value)
        {
            // The runtime type of the item decides, not the declared item type; a null item
            // becomes a null literal.
            if (value != null && IsSpecialPrimitiveType(value.GetType()))
            {
                return CreateSpecialPrimitiveType(value.GetType(), value);
            }
            return MakePrimitiveExpression(value);
        }

        private static bool IsLiteral(Type type)
        {
            return IsPrimitive(type) || IsSpecialPrimitiveType(type);
        }

        /// <summary>
        /// The serializer of the values of a type: the one its DesignerSerializer attribute
        /// names, else this one when this one can write the type.
        /// </summary>
        private static bool TryGetSerializer(Type type, out Type serializer)
        {
            // A serializer named by the attribute is made with Activator and cast to
            // CodeDomSerializer, so it needs a public parameterless constructor. If its name does
            // not resolve, this serializer is used when it can write the type.
            DesignerSerializerAttribute attribute = (DesignerSerializerAttribute)type.GetCustomAttributes(typeof(DesignerSerializerAttribute), true).FirstOrDefault();
            serializer = attribute != null ? TypeGetter.GetType(attribute.SerializerTypeName) : null;
            if (serializer == null && CanBeSerialized(type))
            {
                serializer = typeof(DefaultCodeDomSerializer);
            }
            return serializer != null;
        }

        private static Type ItemType(Type type)
        {
            return type.IsArray ? type.GetElementType() : ListItemType(type);
        }

        private static Type ListItemType(Type type)
        {
            Type list = GenericInterface(type, typeof(IList<>));
            // Arrays implement IList<T> and are excluded here. A list also needs the non-generic
            // IList, because items are added through it, and a public parameterless constructor.
            return list != null && typeof(IList).IsAssignableFrom(type) && !type.IsArray && type.GetConstructor(Type.EmptyTypes) != null
                ? list.GetGenericArguments()[0] : null;
        }

        private static Type GenericInterface(Type type, Type definition)
        {
            // The type itself is included so a type that is IList<T> or IDictionary<K,V> is found
            // too. Interfaces are searched first.
            return type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }

        #endregion
    }

    /// <summary>
    /// Writes a List&lt;object&gt; of literal values as the code that fills a list; items of
    /// other types cannot be written and are left out (InvalidTypes lists their types).
    /// </summary>
    public class ListPrimitiveObjectSerializer
    {
        private readonly List<object> list;

        public ListPrimitiveObjectSerializer(List<object> list)
        {
            // A null list is treated as empty.
            this.list = list ?? new List<object>();
        }

        public IEnumerable<Type> InvalidTypes
        {
            get
            {
                // Null items are not counted, and each type is listed only once.
                return this.list.Where(item => item != null && !IsLiteral(item.GetType())).Select(item => item.GetType()).Distinct().ToList();
            }
        }

        /// <summary>
        /// Assigns a new list to the target and adds each literal item to it.
        /// </summary>
        public CodeStatementCollection Serialize(CodeExpression target)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            statements.Add(new CodeAssignStatement(target, new CodeObjectCreateExpression(typeof(List<object>))));
            foreach (object item in this.list)
            {
                // Null items are added as null. Other items that are not literals are left out
                // without error.
                if (item == null || IsLiteral(item.GetType()))
                {
                    // Enums count as literals here and become field references or casts.
                    CodeExpression value = item == null || DefaultCodeDomSerializer.IsPrimitive(item.GetType())
                        ? DefaultCodeDomSerializer.MakePrimitiveExpression(item)
                        : item.GetType().IsEnum
                            ? DefaultCodeDomSerializer.CreateEnumReference(item.GetType(), item)
                            : DefaultCodeDomSerializer.CreateSpecialPrimitiveType(item.GetType(), item);
                    statements.Add(new CodeMethodInvokeExpression(target, "Add", value));
                }
            }
            return statements;
        }

        private static bool IsLiteral(Type type)
        {
            return DefaultCodeDomSerializer.IsPrimitive(type) || DefaultCodeDomSerializer.IsSpecialPrimitiveType(type) || type.IsEnum;
        }
    }
}
