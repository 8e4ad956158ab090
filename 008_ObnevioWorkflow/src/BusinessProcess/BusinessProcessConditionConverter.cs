/*
 * Translates condition trees between the designer model (CompositeConditionEx holding ConditionEx
 * leaves) and the legacy model (CompositeEntryCondition holding EntryConditionBase items),
 * recursing into nested composites in both directions. Going to the legacy model, each leaf's
 * concrete type comes from its ProxyForAttribute, and a leaf with no usable proxy becomes
 * UnknownCondition. Going to the designer model, the type comes from a ConditionDesignerAttribute
 * on the legacy ConditionType, and failure raises UnknownConditionException. Values move between a
 * single object and a list, culture-sensitive leaves convert their values, and indexed leaves copy
 * extra state through IIndexedBPCondition. Operators go through two switch tables that reverse
 * each other.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.BusinessProcess {
  using Obnevio.Workflow.ComponentModel;
  using Obnevio.Workflow.ComponentModel.Conditions;
  using Filters;
  using Obnevio.Connection.Lfso;

  /// <summary>
  /// Provides methods for converting back-and-forth between <see cref="ConditionEx"/> (UI Workflow Designer .NET) objects and <see cref="EntryCondition"/> (Legacy Workflow API) objects.  
  /// </summary>
  public static class BusinessProcessConditionConverter {
    /// <summary>
    /// Converts a <see cref="CompositeConditionEx"/> to a <see cref="EntryFilters"/>.  
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static EntryFilters EntryFiltersFromConditionEx(CompositeConditionEx condition) {
      var filters = new EntryFilters();
      // Passing true makes the helper build an EntryFilters root, so the as-cast returns that
      // object rather than null.
      filters = CompositeEntryConditionFromConditionEx(condition, true) as EntryFilters;
      return filters;
    }

    /// <summary>
    /// Converts a <see cref="CompositeConditionEx"/> to a <see cref="MetadataFilters"/>.  
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static MetadataFilters MetadataFiltersToConditionEx(CompositeConditionEx condition) {
      var filters = new MetadataFilters();
      // The supplied MetadataFilters is filled in place through the overload that takes an
      // existing composite.
      CompositeEntryConditionFromConditionEx(condition, filters);
      return filters;
    }

    /// <summary>
    /// Converts an <see cref="EntryFilters"/> to a <see cref="CompositeConditionEx"/>.  
    /// </summary>
    /// <param name="filters"></param>
    /// <returns></returns>
    public static CompositeConditionEx EntryFiltersToConditionEx(EntryFilters filters) {
      // No connection is passed, so any IIndexedBPCondition leaf receives null in UpdateSelf.
      return CompositeEntryConditionToConditionEx(filters, null);
    }

    /// <summary>
    /// Converts a <see cref="MetadataFilters"/> to a <see cref="CompositeConditionEx"/>.  
    /// </summary>
    /// <param name="filters"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    public static CompositeConditionEx MetadataFiltersToConditionEx(MetadataFilters filters, LFConnection connection) {
      return CompositeEntryConditionToConditionEx(filters, connection);
    }

    /// <summary>
    /// Converts a <see cref="CompositeConditionEx"/> to a <see cref="CompositeEntryCondition"/>.  
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="compositeEntryIsEntryFilters"></param>
    /// <returns></returns>
    public static CompositeEntryCondition CompositeEntryConditionFromConditionEx(CompositeConditionEx condition, bool compositeEntryIsEntryFilters = false) {
      // Only this root can become an EntryFilters; nested composites reach this method with the
      // default false and become plain CompositeEntryCondition objects.
      var filters = compositeEntryIsEntryFilters ? new EntryFilters() : new CompositeEntryCondition();
      CompositeEntryConditionFromConditionEx(condition, filters);
      return filters;
    }

    /// <summary>
    /// Converts a <see cref="CompositeConditionEx"/> to a <see cref="CompositeEntryCondition"/>.  
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="filters"></param>
    /// <returns></returns>
    public static void CompositeEntryConditionFromConditionEx(CompositeConditionEx condition, CompositeEntryCondition filters) {
      // A null condition, or one with null Conditions, leaves filters untouched, including its
      // Conjunction and Negated values.
      if (condition != null) {
        if (condition.Conditions != null) {
          filters.Conjunction = condition.IsConjunction;
          filters.Negated = condition.IsNegated;

          // The loop runs over a copy of the child nodes rather than over condition.Conditions
          // itself.
          List<IConditionNode> conditions = new List<IConditionNode>(condition.Conditions);
          foreach (var node in conditions) {
            // Nodes that are neither CompositeConditionEx nor ConditionEx are skipped without
            // error.
            if (node is CompositeConditionEx) {
              // Sub-filters are always implied
              filters.EntryConditions.Add(CompositeEntryConditionFromConditionEx(node as CompositeConditionEx));
            } else if (node is ConditionEx) {
              EntryConditionBase newCondition = null;
              var edc = (ConditionEx)node;
              try {
                // Any failure here falls back to UnknownCondition: no attribute, no type on it, a
                // type that is not an EntryConditionBase, or an exception from the lookup or the
                // constructor. This way the leaf is still added and keeps its value and operator.
                var proxyFor = AttributeHelper.GetAttribute<ProxyForAttribute>(edc);
                if (proxyFor != null && proxyFor.Type != null) {
                  newCondition = Activator.CreateInstance(proxyFor.Type) as EntryConditionBase;
                }
                if (newCondition == null) {
                  newCondition = new UnknownCondition();
                }
              } catch {
                newCondition = new UnknownCondition();
              }
              // The list is converted to invariant culture before its first item is taken, so the
              // legacy value is culture-neutral.
              List<object> conditionValue = edc.Value;
              if (conditionValue != null) {
                if (edc is ICultureInsensitive) {
                  conditionValue = ((ICultureInsensitive)edc).ConvertToInvariantCulture(conditionValue);
                }
              }
              // Only the first value survives. For example, [5, 7] stores 5, while an empty list
              // or a null list stores null.
              newCondition.Value = conditionValue != null && conditionValue.Count > 0 ? conditionValue[0] : null;
              // OperatorValue is cast to ConditionOperator; values outside the mapped set become
              // EntryConditionOperator.None.
              newCondition.Operator = ConvertDesignerOperatorToBPOperator((ConditionOperator)edc.OperatorValue);
              // This runs after Value and Operator are assigned, so an indexed condition can
              // overwrite them or add fields of its own.
              if (edc is IIndexedBPCondition) {
                ((IIndexedBPCondition)edc).UpdateBPCondition(newCondition);
              }
              filters.EntryConditions.Add(newCondition);
            }
          }
        }
      }
              
    }

    /// <summary>
    /// Converts an <see cref="EntryFilters"/> to a <see cref="CompositeConditionEx"/>.  
    /// </summary>
    /// <param name="entryFilters"></param>
    /// <param name="connection">
    /// The server connection.  
    /// </param>
    /// <returns></returns>
    public static CompositeConditionEx CompositeEntryConditionToConditionEx(CompositeEntryCondition entryFilters, LFConnection connection) {
      // A null composite, or one with no entries, gives null instead of an empty designer
      // composite.
      if (entryFilters == null || entryFilters.EntryConditions == null || entryFilters.EntryConditions.Count == 0) {
        return null;
      }
      var condition = new CompositeConditionEx();
      condition.IsConjunction = entryFilters.Conjunction;
      condition.IsNegated = entryFilters.Negated;
      foreach (var entryCondition in entryFilters.EntryConditions) {
        ConditionEx newCondition = null;
        if (entryCondition is CompositeEntryCondition) {
          var subCondition = CompositeEntryConditionToConditionEx(entryCondition as CompositeEntryCondition, connection);
          // Null sub-results are dropped. A root whose only entry is an empty composite therefore
          // returns a CompositeConditionEx with no children.
          if (subCondition != null) {
            condition.Add(subCondition);
          }
        } else {
          try {
            // The designer class is found from an attribute on the ConditionType enum value, not
            // from the legacy object's own type.
            var designerMetadata = AttributeHelper.GetEnumValueAttribute<ConditionDesignerAttribute>(entryCondition.ConditionType);
            if (designerMetadata != null && !string.IsNullOrWhiteSpace(designerMetadata.DesignerTypeName)) {
              // A fixed assembly suffix is appended to make an assembly-qualified name for
              // TypeGetter.FindType.
              var typeName = designerMetadata.DesignerTypeName + ", " + "Obnevio.Workflow.Conditions.UI, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda";
              var type = Obnevio.TypeGetter.FindType(typeName);
              if (type != null) {
                newCondition = Activator.CreateInstance(type) as ConditionEx;
              }
            }
            // This throw happens inside the try, so the catch below wraps it again. The caller
            // then gets an UnknownConditionException whose inner exception is another
            // UnknownConditionException.
            if (designerMetadata == null || newCondition == null) {
              throw new UnknownConditionException(entryCondition.ConditionType.ToString(), new Exception());
            }
          } catch (Exception ex) {
            throw new UnknownConditionException(entryCondition.ConditionType.ToString(), ex);
          }
          // The single legacy value becomes a one-item list, and a null value gives an empty list.
          List<object> conditionValue = new List<object>();
          if (entryCondition.Value != null) {
            conditionValue.Add(entryCondition.Value);
          }
          // UpdateSelf runs before the culture conversion and before Value and OperatorValue are
          // set, so those later assignments override anything it writes to them.
          if (newCondition is IIndexedBPCondition) {
            IIndexedBPCondition condSource = (IIndexedBPCondition)newCondition;
            condSource.UpdateSelf(entryCondition, connection);
          }
          // This reverses the invariant-culture conversion done in
          // CompositeEntryConditionFromConditionEx.
          if (newCondition is ICultureInsensitive) {
            conditionValue = ((ICultureInsensitive)newCondition).ConvertToCurrentCulture(conditionValue);
          }
          newCondition.Value = conditionValue;
          newCondition.OperatorValue = ConvertBPOperatorToDesignerOperator(entryCondition.Operator);
          condition.Add(newCondition);
        }
      }
      return condition;
    }

    /// <summary>
    /// Gets an <see cref="EntryConditionOperator" /> for a <see cref="ConditionOperator" />.  
    /// </summary>
    /// <param name="op"></param>
    /// <returns></returns>
    public static EntryConditionOperator ConvertDesignerOperatorToBPOperator(ConditionOperator op) {
      // Twelve operators map one to one, and ConvertBPOperatorToDesignerOperator maps each back.
      // Every other value, including None, becomes EntryConditionOperator.None, so such operators
      // do not survive a round trip.
      switch (op) {
        case ConditionOperator.Equother:
          return EntryConditionOperator.EqualsMatch;
        case ConditionOperator.Notequo:
          return EntryConditionOperator.NotEqualsMatch;
        case ConditionOperator.Contain:
          return EntryConditionOperator.ContainsOrInSetMatch;
        case ConditionOperator.Notcont:
          return EntryConditionOperator.NotContainsOrInSetMatch;
        case ConditionOperator.Notinse:
          return EntryConditionOperator.NotInSetMatch;
        case ConditionOperator.Begins:
          return EntryConditionOperator.BeginsMatch;
        case ConditionOperator.Notint:
          return EntryConditionOperator.NotIntervalMatch;
        case ConditionOperator.Less:
          return EntryConditionOperator.LessThanMatch;
        case ConditionOperator.Greate:
          return EntryConditionOperator.GreaterThanMatch;
        case ConditionOperator.Lesseq:
          return EntryConditionOperator.LessThanOrEqualsMatch;
        case ConditionOperator.Greatee:
          return EntryConditionOperator.GreaterThanOrEqualsMatch;
        case ConditionOperator.Ends:
          return EntryConditionOperator.EndsMatch;
        default:
          return EntryConditionOperator.None;
      }
    }

    /// <summary>
    /// Gets a <see cref="ConditionOperator" /> for a <see cref="EntryConditionOperator" />.  
    /// </summary>
    /// <param name="op"></param>
    /// <returns></returns>
    public static ConditionOperator ConvertBPOperatorToDesignerOperator(EntryConditionOperator op) {
      // This is the inverse of ConvertDesignerOperatorToBPOperator for the same twelve pairs. Any
      // other legacy operator becomes ConditionOperator.None.
      switch (op) {
        case EntryConditionOperator.EqualsMatch:
          return ConditionOperator.Equother;
        case EntryConditionOperator.NotEqualsMatch:
          return ConditionOperator.Notequo;
        case EntryConditionOperator.ContainsOrInSetMatch:
          return ConditionOperator.Contain;
        case EntryConditionOperator.NotContainsOrInSetMatch:
          return ConditionOperator.Notcont;
        case EntryConditionOperator.NotInSetMatch:
          return ConditionOperator.Notinse;
        case EntryConditionOperator.BeginsMatch:
          return ConditionOperator.Begins;
        case EntryConditionOperator.NotIntervalMatch:
          return ConditionOperator.Notint;
        case EntryConditionOperator.LessThanMatch:
          return ConditionOperator.Less;
        case EntryConditionOperator.GreaterThanMatch:
          return ConditionOperator.Greate;
        case EntryConditionOperator.LessThanOrEqualsMatch:
          return ConditionOperator.Lesseq;
        case EntryConditionOperator.GreaterThanOrEqualsMatch:
          return ConditionOperator.Greatee;
        case EntryConditionOperator.EndsMatch:
          return ConditionOperator.Ends;
        default:
          return ConditionOperator.None;
      }
    }

    /// <summary>
    /// Represents an exception thrown by conversion methods of this class.
    /// A condition was encountered which could not be found in ConditionEx.
    /// </summary>
    public class UnknownConditionException : Exception {
      /// <summary>
      /// Returns the condition name.  
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Get the exception message.  
      /// </summary>
      public override string Message {
        get {
          // The message comes only from the resource string, or is empty when that resource is
          // null, so the name given to the base constructor never appears in it.
          return Resources.UnknownConditionError ?? string.Empty;
        }
      }

      /// <summary>
      /// Creates a new instance of this class.  
      /// </summary>
      public UnknownConditionException(string name, Exception ex) : base(name, ex) {
        // Name holds the ConditionType text, which is the only place callers can read which
        // condition failed.
        Name = name;
      }
    }

  }
}
