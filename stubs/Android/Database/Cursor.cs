// Stands in for Android.Database.ICursor: rows of string columns read by index. Before MoveToFirst (or on an
// empty cursor) there is no current row and GetString throws, as on Android.
using System;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        string[] GetColumnNames();
        int GetColumnIndex(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
    }

    internal class RowCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly string[][] _rows;
        int _position = -1;

        public RowCursor(string[] columns, params string[][] rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public string[] GetColumnNames() => _columns;

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

        public bool MoveToFirst()
        {
            _position = 0;
            return _rows.Length > 0;
        }

        public string GetString(int columnIndex)
        {
            if (_position < 0 || _position >= _rows.Length)
                throw new IndexOutOfRangeException("The cursor is on no row");
            return _rows[_position][columnIndex];
        }
    }
}
