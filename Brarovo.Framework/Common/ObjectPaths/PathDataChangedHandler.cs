using System.Windows;

     namespace Brarovo.Framework.Common.ObjectPaths
	 {
		 /// <summary>
		 /// Обработчик события изменения данных по указанному пути
		 /// </summary>
		 /// <param name="path">Path по которому произошло изменение данных</param>
		 /// <param name="dependencyObject">DependencyObject, value которого изменилось</param>
		 public delegate void PathDataChangedHandler(ObjectPath.Path path, DependencyObject dependencyObject);
     }
