
/*
 * Four internal layout values: filters and objects together, either alone, or none.
 */
namespace Renmerix
{
    /// <summary>
    /// An uninitialized field of this type defaults to FiltersAndObjects, whose value is 0.
    /// </summary>
    internal enum AnalysisPanelLayoutMode {FiltersAndObjects, FiltersOnly, ObjectsOnly, None}
}
