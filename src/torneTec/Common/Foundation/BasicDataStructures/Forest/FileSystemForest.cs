/*
 * Builds FunctorBasedForest views over the file system. In these views a DirectoryInfo node has
 * children and any other node is a leaf. One pair of factories filters children with a search
 * pattern. Another filters directories and files separately with include and exclude regular
 * expressions. DirectoryForest returns subdirectories only. The child and leaf delegates query the
 * disk each time they are called, so results follow the current disk contents rather than a
 * snapshot.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using System.Text.RegularExpressions;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using System.IO;
namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
  public sealed class FileSystemForest {
    public static IForest<T> Create<T>(IEnumerable<T> topNodes, string searchPattern) {
      // A null top-node list becomes an empty forest, and a null pattern becomes "*", which
      // matches every entry.
      if(topNodes==null)
        topNodes=new EmptyEnumerable<T>();
      if(searchPattern==null)
        searchPattern="*";
      return new FunctorBasedForest<T>(()=>topNodes) {
        ChildNodesFunctor=(T t)=>{
          DirectoryInfo di=t as DirectoryInfo;
          if(di==null)
            return new EmptyEnumerable<T>();
          return WrapTypelessEnumerable<T>.Create(di.GetFileSystemInfos(searchPattern));
        },
        IsLeafFunctor=(T t)=>{
          DirectoryInfo di=t as DirectoryInfo;
          if(di==null)
            return true;
          // Leaf status is a separate disk query with the same pattern, so a directory is a leaf
          // exactly when the child query would return nothing.
          return di.GetFileSystemInfos(searchPattern).Length==0;
        },
      };
    }
    public static IForest<T> Create<T>(T topNode, string searchPattern) {
      List<T> ls=new List<T>();
      // A null node yields an empty top-level list rather than a list holding null.
      if(topNode!=null)
        ls.Add(topNode);
      return Create<T>(ls,searchPattern);
    }
    /// <summary>
    /// A null expression means that side imposes no rule. Regex.IsMatch matches anywhere in the
    /// name, so an exclude of "bin" also rejects "robin", while "^bin$" rejects only "bin".
    /// </summary>
    private static bool SatisfiesRegularExpressions(string name, Regex includeRE, Regex excludeRE){
      if(includeRE!=null && !includeRE.IsMatch(name))
        return false;
      if(excludeRE!=null && excludeRE.IsMatch(name))
        return false;
      return true;
    }
    /// <summary>
    /// Lazily yields the filtered subdirectories first, then the filtered files. Non-directory
    /// nodes yield nothing. The cast through object lets DirectoryInfo and FileInfo be returned as
    /// T.
    /// </summary>
    private static IEnumerable<T> GetChildren<T>(T node, Regex dIRE, Regex dERE, Regex fIRE, Regex fERE) {
      DirectoryInfo di=node as DirectoryInfo;
      if(di!=null){
        foreach(DirectoryInfo dir in di.GetDirectories()) {
          if(!SatisfiesRegularExpressions(dir.Name, dIRE, dERE))
            continue;
          yield return (T)(object)dir;
        }
        foreach(FileInfo fi in di.GetFiles()) {
          if(!SatisfiesRegularExpressions(fi.Name, fIRE, fERE))
            continue;
          yield return (T)(object)fi;
        }
      }
    }
    public static IForest<T> Create<T>(IEnumerable<T> topNodes, string directoryIncludeRegExpr, string directoryExcludeRegExpr, string fileIncludeRegExpr, string fileExcludeRegExpr) {
      if(topNodes==null)
        topNodes=new EmptyEnumerable<T>();
      // Each pattern is compiled once here and captured by the delegates, so every later child
      // query reuses the same Regex objects.
      Regex dIRE=null;
      if(directoryIncludeRegExpr!=null)
        dIRE = new Regex(directoryIncludeRegExpr);
      Regex dERE = null;
      if(directoryExcludeRegExpr != null)
        dERE = new Regex(directoryExcludeRegExpr);
      Regex fIRE=null;
      if(fileIncludeRegExpr!=null)
        fIRE = new Regex(fileIncludeRegExpr);
      Regex fERE = null;
      if(fileExcludeRegExpr != null)
        fERE = new Regex(fileExcludeRegExpr);
      FunctorBasedForest<T>  f= new FunctorBasedForest<T>(()=>topNodes);
      // The directory and file filters are independent, so a directory can pass while all of its
      // files are filtered out.
      f.ChildNodesFunctor=(T t)=>GetChildren<T>(t,dIRE,dERE,fIRE,fERE);
      f.IsLeafFunctor=(T t)=>{
        DirectoryInfo di=t as DirectoryInfo;
        if(di==null)
          return true;
        // Leaf status goes through f.Children, so filtering applies. A directory whose entries are
        // all rejected counts as a leaf. This is why f is assigned before the delegate is
        // attached.
        return CompareEnumerables.HasAtMostCountValues<T>(f.Children(t),0);
      };
      return f;
    }
    public static IForest<T> DirectoryForest<T>(IEnumerable<T> topNodes, string searchPattern) {
      if(topNodes==null)
        topNodes=new EmptyEnumerable<T>();
      if(searchPattern==null)
        searchPattern="*";
      return new FunctorBasedForest<T>(()=>topNodes) {
        ChildNodesFunctor=(T t)=>{
          DirectoryInfo di=t as DirectoryInfo;
          if(di==null)
            return new EmptyEnumerable<T>();
          // Only subdirectories matching the pattern are children. Files never appear in this
          // forest.
          return WrapTypelessEnumerable<T>.Create(di.GetDirectories(searchPattern));
        },
        IsLeafFunctor=(T t)=>{
          DirectoryInfo di=t as DirectoryInfo;
          if(di==null)
            return true;
          return di.GetDirectories(searchPattern).Length==0;
        },
      };
    }
  }
}
