/*
 * Maps field-only bean classes onto SQL Server tables by reflection. A model's Insert or Update
 * reads the bean's public fields, builds the column list and matching @-parameters, and runs the
 * statement through Utils.fGetID_sql. fGetID_sql opens a connection from the ConnectionString app
 * setting and converts the scalar result to an int. BasePage separately hooks PageLoad into page
 * loading.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DRAVATRO.Bean.Data;
using DRAVATRO.Library.Common;

namespace DRAVATRO.Library.Common
{
    public abstract class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// Subscribing in the constructor means every derived page has PageLoad run on Load without
        /// wiring it itself.
        /// </summary>
        public BasePage() => Load += PageLoad;

        protected abstract void PageLoad(object sender, EventArgs e);
    }

    public class Utils
    {
        public const string HomeURL = "~/Default.aspx";

        /// <summary>
        /// Returns the first column of the first row as an int; a statement with no result set or a
        /// NULL value gives 0 through getInt.
        /// </summary>
        public int fGetID_sql(string strSql, params SqlParameter[] thamSo)
        {
            using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
            {
                SqlCommand cmd = new SqlCommand(strSql, conn);
                cmd.Parameters.AddRange(thamSo);
                conn.Open();
                return getInt(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// DBNull is turned into null because Convert maps null to 0, false or 0.0, whereas
        /// converting DBNull itself throws.
        /// </summary>
        public int getInt(object value) => Convert.ToInt32(value is DBNull ? null : value);
        public bool getBool(object value) => Convert.ToBoolean(value is DBNull ? null : value);
        public double getDouble(object value) => Convert.ToDouble(value is DBNull ? null : value);
        public string getString(object value) => Convert.ToString(value);
    }
}

namespace DRAVATRO.Bean.Data
{
    public class LoaiCauHoiBean
    {
        public int Id;
        public string Ma, Ten, NoiDung, GhiChu;
    }

    public class CauHoiBean
    {
        public int Id, IdCachHoi, IdCauHoiCha, IdLoaiCauHoi, TrangThai;
        public bool MultiAnswer, DaoPhuongAn;
        public double Diem, DoKho;
        public string NoiDungCauHoi, Ten, GhiChu;
    }

    public class TraLoiBean
    {
        public int Id, IdCauHoi;
        public double Diem;
        public string NoiDungTraLoi, GhiChu;
    }
}

namespace DRAVATRO.Model
{
    public class BaseModel<T> where T : new()
    {
        /// <summary>
        /// Static per closed generic type, so each model class holds its own single instance.
        /// </summary>
        public static readonly T Instance = new T();

        protected int Insert(object bean) => Luu(bean, "SET IDENTITY_INSERT {0} ON; INSERT INTO {0} ({1}) VALUES (@{2}); SET IDENTITY_INSERT {0} OFF; SELECT @Id");
        protected void Update(object bean) => Luu(bean, "UPDATE {0} SET {3} WHERE ID=@Id");

        private static int Luu(object bean, string format)
        {
            string[] cot = bean.GetType().GetFields().Select(f => f.Name).ToArray();
            // The table name drops Model and prefixes tbl, e.g. CauHoiModel gives tblCauHoi.
            // Column and parameter lists come from the same field names, so they line up. For the
            // update, the SET part holds pairs such as Diem=@Diem for every field except Id, which
            // is kept for the WHERE.
            return new Utils().fGetID_sql(string.Format(format, "tbl" + typeof(T).Name.Replace("Model", ""), string.Join(",", cot), string.Join(",@", cot), string.Join(",", cot.Where(c => c != "Id").Select(c => c + "=@" + c))), bean.GetType().GetFields().Select(f => new SqlParameter("@" + f.Name, f.GetValue(bean))).ToArray());
        }
    }

    public class LoaiCauHoiModel : BaseModel<LoaiCauHoiModel>
    {
        public int InsertLoaiCauHoi(LoaiCauHoiBean bean) => Insert(bean);
        public void UpdateLoaiCauHoi(LoaiCauHoiBean bean) => Update(bean);
    }

    public class CauHoiModel : BaseModel<CauHoiModel>
    {
        public int InsertCauHoi(CauHoiBean bean) => Insert(bean);
        public void UpdateCauHoi(CauHoiBean bean) => Update(bean);
    }

    public class TraLoiModel : BaseModel<TraLoiModel>
    {
        public int InsertTraLoi(TraLoiBean bean) => Insert(bean);
        public void UpdateTraLoi(TraLoiBean bean) => Update(bean);
    }
}
