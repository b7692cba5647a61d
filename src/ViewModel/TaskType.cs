/*
 * Lists three task kinds: genre, area, or genre and area together.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using Microsoft.Win32;

using Shikalog.Common;
using Shikalog.Common.Model;
using Shikalog.Model;
using Shikalog.Services;


namespace Shikalog.ViewModel
{
    /// <summary>
    /// タスクタイプ列挙型
    /// </summary>
    public enum TaskType
    {
        Genre,
        Area,
        /// <summary>
        /// This is a separate value rather than a flag combination; the members are 0, 1 and 2.
        /// </summary>
        GenreAndArea,
    }

}
