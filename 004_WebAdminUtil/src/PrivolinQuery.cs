/*
 * Supplies a LINQ IQueryable whose query operators build expression trees instead of running at
 * once. A WebadminQuery holds a provider and an expression, and each CreateQuery call wraps the
 * new expression in a fresh WebadminQuery that shares the same provider. TypeSystem works out the
 * element type of an expression's result type, so the non-generic CreateQuery can build the right
 * generic query type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using WebAdminShared.DataObjects;

namespace WebAdminUtil
{
  public class WebadminQuery<TData> : List<TData>, IQueryable<TData>
  {
    public WebadminQuery()
    {
      Provider = new PrivolinQueryProvider();
      // A parameterless query is the root of a chain, so its expression is a constant node holding
      // the query itself, which later operators wrap.
      Expression = Expression.Constant(this);
    }

    public WebadminQuery(PrivolinQueryProvider provider, Expression expression)
    {
      if (provider == null)
      {
        throw new ArgumentNullException("provider");
      }
      if (expression == null)
      {
        throw new ArgumentNullException("expression");
      }
      // The expression must yield a query of this element type, so an expression of type
      // IQueryable<string> passed to WebadminQuery<int> is rejected.
      if (!typeof(IQueryable<TData>).IsAssignableFrom(expression.Type))
      {
        throw new ArgumentOutOfRangeException("expression");
      }

      Provider = provider;
      Expression = expression;
    }

    public IQueryProvider Provider
    {
      get;
      private set;
    }

    public Expression Expression
    {
      get;
      private set;
    }

    public Type ElementType
    {
      get
      {
        return typeof(TData);
      }
    }

    public IEnumerator<TData> GetEnumerator()
    {
      // PrivolinQueryProvider returns default(TResult), which is null here, so enumerating with
      // that provider throws NullReferenceException.
      return Provider.Execute<IEnumerable<TData>>(Expression).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return Provider.Execute<IEnumerable>(Expression).GetEnumerator();
    }
  }

  public class PrivolinQueryProvider : IQueryProvider
  {
    public IQueryable CreateQuery(Expression expression)
    {
      // The element type comes from the expression's result type, for example Foo from
      // IQueryable<Foo>.
      Type elementType = TypeSystem.GetElementType(expression.Type);
      try
      {
        Type queryType = typeof(WebadminQuery<>).MakeGenericType(elementType);
        // The instance is created through the (provider, expression) constructor, and any failure,
        // including that constructor's argument checks, surfaces only as a WebAdminException.
        return (IQueryable)Activator.CreateInstance(queryType, new object[] { this, expression });
      }
      catch
      {
        throw new WebAdminException();
      }
    }

    public IQueryable<TResult> CreateQuery<TResult>(Expression expression)
    {
      return new WebadminQuery<TResult>(this, expression);
    }

    public object Execute(Expression expression)
    {
      return null;
    }

    public TResult Execute<TResult>(Expression expression)
    {
      return default(TResult);
    }
  }

  internal static class TypeSystem
  {
    /// <summary>
    /// Returns T from the first IEnumerable&lt;T&gt; that the type implements, so List&lt;int&gt;
    /// gives int and int[] gives int. A type that is not a sequence, such as string or int, is
    /// returned unchanged.
    /// </summary>
    internal static Type GetElementType(Type seqType)
    {
      Type ienum = FindIEnumerable(seqType);
      if (ienum == null)
      {
        return seqType;
      }

      return ienum.GetGenericArguments()[0];
    }

    private static Type FindIEnumerable(Type seqType)
    {
      // String is excluded so that it counts as a single value and not as a sequence of char.
      if (seqType == null || seqType == typeof(string))
      {
        return null;
      }

      if (seqType.IsArray)
      {
        return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
      }

      if (seqType.IsGenericType)
      {
        // Each type argument is tried in turn, and the search falls through to the interfaces when
        // none of them fits, as with a generic type whose sequence element is not one of its own
        // arguments.
        foreach (Type arg in seqType.GetGenericArguments())
        {
          Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);
          if (ienum.IsAssignableFrom(seqType))
          {
            return ienum;
          }
        }
      }

      Type[] ifaces = seqType.GetInterfaces();
      if (ifaces != null && ifaces.Length > 0)
      {
        foreach (Type iface in ifaces)
        {
          Type ienum = FindIEnumerable(iface);
          if (ienum != null) return ienum;
        }
      }

      // Base classes are searched recursively, stopping before object.
      if (seqType.BaseType != null && seqType.BaseType != typeof(object))
      {
        return FindIEnumerable(seqType.BaseType);
      }

      return null;
    }
  }
}
