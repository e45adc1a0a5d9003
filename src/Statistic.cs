using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa
{
    /// <summary>
    /// This class can be used to calculate the average and the standard deviation of a data stream,
    /// e.g. the full-frame or ROI intensity or distance stream from a series of images. 
    /// </summary>
    public class Statistics
    {
        public class ListElement
        {
            public List<double> List { get; private set; }
            public DateTime Timestamp { get; private set; }
            public int Xres { get; private set; }
            public int Yres { get; private set; }

            public ListElement(List<double> list, int xres, int yres)
            {
                // The caller's list is stored by reference, so changing it after adding also
                // changes the statistics.
                List = list;
                Timestamp = DateTime.Now;
                Xres = xres;
                Yres = yres;
            }
        
            public ListElement(List<double> list, int xres, int yres, DateTime date)
            {
                List = list;
                Timestamp = date;
                Xres = xres;
                Yres = yres;
            }
        }

        List<ListElement> _list = null;
        int _size = 0;

        // remove oldest elements when the list is larger than _size. 
        public int MaxSize
        {
            get
            {
                return _size;
            }

            set
            {
                lock (_list)
                {
                    _size = value;
                    // Trims from the front, dropping the oldest frames first. A zero or negative
                    // value empties the list.
                    while (_list.Count > 0 && _list.Count > _size)
                    {
                        _list.RemoveAt(0);
                    }
                }
            }
        }

        public int FillSize
        {
            get
            {
                return _list.Count;
            }
        }

        public int XresRoi
        {
            get
            {
                return _xResRoi;
            }

            set
            {
                _xResRoi = value;
            }
        }

        public int YresRoi
        {
            get
            {
                return _yResRoi;
            }

            set
            {
                _yResRoi = value;
            }
        }

        /// <summary>
        /// -1 is the full-frame marker tested in GetAverage and GetStdDeviation.
        /// </summary>
        int _xResRoi = -1;
        int _yResRoi = -1;


        // default constructor
        public Statistics()
        {
            _list = new List<ListElement>();
        }

        // constructor with maximum length of the list
        public Statistics(int max_size)
        {
            _list = new List<ListElement>();
            // The MaxSize setter locks _list, so the list has to exist before it is called.
            MaxSize = max_size;
        }

        // reset the list stored in this class
        public void Reset()
        {
            lock (_list)
            {
                _list.Clear();
            }

        }

        /// <summary>
        /// Function to add a list to the list of lists. Wrapped in a lock function to make it thread-safe. 
        /// </summary>
        /// <param name="data"></param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres)
        {
            AddElementRingBuffering(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Function to add a list to the list of lists. Wrapped in a lock function to make it thread-safe. 
        /// </summary>
        /// <param name="data"></param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres, DateTime timestamp)
        {
            lock (_list)
            {
                // Dropping the oldest entries first keeps Count at or below _size after the add.
                // With MaxSize 0 the buffer still keeps the newest frame. The oldest entry is
                // dropped even when the size check below then rejects the new data.
                while (_list.Count > 0 && _list.Count >= _size)
                {
                    _list.RemoveAt(0);
                }

                // only add the elements to the stack if "data" holds no more than xres*yres elements
                if (xres * yres >= data.Count)
                {
                    _list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        public void AddElementRingBuffering(List<uint> data, int xres, int yres)
        {
            // The uint values are copied into a new double list, so the caller's list is never
            // stored.
            List<double> tmp_list = new List<double>(data.Count);
            foreach (uint i in data)
            {
                tmp_list.Add(i);
            }
            AddElementRingBuffering(tmp_list, xres, yres, DateTime.Now);
        }

        public void AddElement(List<uint> data, int xres, int yres)
        {
            List<double> tmp_list = new List<double>(data.Count);
            foreach (uint i in data)
            {
                tmp_list.Add(i);
            }
            AddElement(tmp_list, xres, yres, DateTime.Now);
        }

        public void AddElement(List<double> data, int xres, int yres)
        {
            AddElement(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Function to add a list to the list of lists. Wrapped in a lock function to make it thread-safe.
        /// The datalist is only added to the internal data list if there is still space within the list.
        /// </summary>
        /// <param name="data"></param>
        public void AddElement(List<double> data, int xres, int yres, DateTime timestamp)
        {
            lock (_list)
            {

                // only add the elements to the stack if "data" holds no more than xres*yres elements
                if (_list.Count < _size && xres * yres >= data.Count)
                {
                    _list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        /// <summary>
        /// Function to return the statistic of the internally data list averaged over all lines. 
        /// </summary>
        /// <returns></returns>
        public List<double> GetAverage()
        {
            List<double> ret_val = new List<double>();

            lock (_list)
            {
                if (_list.Count > 0)
                {
                    int length = _list[0].List.Count;


                    // Calculate the statistics over the whole image
                    if (_xResRoi == -1 || _yResRoi == -1)
                    {
                        // check if all list entries have the same size. return empty list if this is not the case.
                        foreach (ListElement item in _list)
                        {
                            if (item.List.Count != length)
                            {
                                return ret_val;
                            }
                        }


                        for (int i = 0; i < length; i++)
                        {
                            double tmp = 0;
                            for (int j = 0; j < _list.Count; j++)
                            {
                                tmp += _list[j].List[i];
                            }

                            ret_val.Add(tmp / _list.Count);

                        }
                    }
                    // calculate the statistic only for a subframe, which is given by the _xResRoi and _yResRoi values. 
                    else
                    {
                        // check if all list entries are at least as large as the ROI. return empty list if this is not the case.
                        foreach (ListElement item in _list)
                        {
                            if (item.Xres < _xResRoi || item.Yres < _yResRoi)
                            {
                                return ret_val;
                            }
                        }


                        // Output order is x outer and y inner, so ROI pixel (i, j) lands at index
                        // i * YresRoi + j. GetStdDeviation walks the same order and relies on it.
                        for (int i = 0; i < _xResRoi; i++)
                        {

                            for (int j = 0; j < _yResRoi; j++)
                            {
                                double tmp = 0;

                                foreach (ListElement item in _list)
                                {
                                    // Centres the ROI in each frame; the shift is half of the size
                                    // difference, rounded down. For Xres 320 and XresRoi 100 the
                                    // shift is 110, so ROI pixel (0, 0) reads List[110 + yshift *
                                    // 320].
                                    int xshift = (item.Xres - _xResRoi) >> 1;
                                    int yshift = (item.Yres - _yResRoi) >> 1;

                                    tmp += item.List[i + xshift + (j + yshift) * item.Xres];
                                }

                                ret_val.Add(tmp / _list.Count);
                            }

                        }
                    }

                }
            }
            return ret_val;
        }

        /// <summary>
        /// Function to return the standard deviation of the internally stored list. 
        /// </summary>
        /// <param name="avg"></param>
        /// <returns></returns>
        public List<double> GetStdDeviation(List<double> avg)
        {
            List<double> ret_val = new List<double>();

            lock (_list)
            {

                if (_list.Count > 0)
                {
                    int length = _list[0].List.Count;

                    // Calculate the statistics over the whole image
                    if (_xResRoi == -1 || _yResRoi == -1)
                    {
                        // check if all list entries have the same size. return empty list if this is not the case.
                        foreach (ListElement item in _list)
                        {
                            if (item.List.Count != length)
                            {
                                return ret_val;
                            }
                        }


                        // avg must hold at least length values, one per pixel, matching the
                        // full-frame GetAverage result.
                        for (int i = 0; i < length; i++)
                        {
                            double tmp = 0;
                            for (int j = 0; j < _list.Count; j++)
                            {
                                tmp += (_list[j].List[i] - avg[i]) * (_list[j].List[i] - avg[i]);
                            }
                            // Divides by the frame count N, not N - 1, giving the population
                            // standard deviation.
                            tmp /= _list.Count;
                            tmp = Math.Sqrt(tmp);
                            ret_val.Add(tmp);

                        }
                    }
                    // calculate the statistic only for a subframe, which is given by the _xResRoi and _yResRoi values. 
                    else
                    {
                        // check if all list entries are at least as large as the ROI. return empty list if this is not the case.
                        foreach (ListElement item in _list)
                        {
                            if (item.Xres < _xResRoi || item.Yres < _yResRoi)
                            {
                                return ret_val;
                            }
                        }

                        // ii follows the order in which GetAverage filled its result in ROI mode,
                        // so avg must come from GetAverage with the same ROI and the same stored
                        // frames.
                        int ii = 0;
                        for (int i = 0; i < _xResRoi; i++)
                        {

                            for (int j = 0; j < _yResRoi; j++)
                            {
                                double tmp = 0;

                                foreach (ListElement item in _list)
                                {
                                    int xshift = (item.Xres - _xResRoi) >> 1;
                                    int yshift = (item.Yres - _yResRoi) >> 1;

                                    tmp += (item.List[i+xshift+(j+yshift)*item.Xres] - avg[ii]) * (item.List[i + xshift + (j + yshift) * item.Xres] - avg[ii]);
                                }
                                tmp /= _list.Count;
                                tmp = Math.Sqrt(tmp);
                                ret_val.Add(tmp);
                                ii++;
                            }

                        }
                    }
                }
            }

            return ret_val;
        }
    }
}
