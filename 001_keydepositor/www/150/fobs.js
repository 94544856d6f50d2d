// Shared part, repeated in each page's script: the server inlines one script per page.
function post(url, data, done) {
    $.ajax({ url: url, type: 'POST', data: data || {}, dataType: 'json', headers: { 'X-CSRF-TOKEN': csrfToken } })
        .done(function (r) {
            if (r && r.Text && r.Text.Message) { alert(r.Text.Message); location.href = '/'; return; }
            for (var k in r) if (r[k] === 'LOGOUT' || (r[k] && r[k].Error === 'LOGOUT')) { location.href = '/'; return; }
            done(r);
        })
        .fail(function (x) { $('#msg').text(url + ': ' + x.status + ' ' + x.statusText); });
}
function show(r) { $('#msg').text(typeof r === 'string' ? r : JSON.stringify(r)); }
function parse(s) { return typeof s === 'string' ? JSON.parse(s) : s; }
function table(id, rows, buttons) {
    var t = $('#' + id).empty();
    if (!rows || !rows.length) return;
    var cols = Object.keys(rows[0]), tr = $('<tr>');
    cols.forEach(function (c) { tr.append($('<th>').text(c)); });
    t.append(tr);
    rows.forEach(function (row) {
        tr = $('<tr>');
        cols.forEach(function (c) {
            var v = row[c], td = $('<td>');
            if (typeof v === 'string' && v.indexOf('<img') === 0) td.html(v);
            else td.text(v !== null && typeof v === 'object' ? JSON.stringify(v) : v);
            tr.append(td);
        });
        $.each(buttons || {}, function (label, fn) {
            tr.append($('<td>').append($('<button type="button">').text(label).click(function () { fn(row); })));
        });
        t.append(tr);
    });
}
function fields(form) {
    var d = {};
    $(form).find('[name]').each(function () { d[this.name] = this.type === 'checkbox' ? this.checked : $(this).val(); });
    return d;
}
function fill(form, values) {
    $(form).find('[name]').each(function () {
        if (values[this.name] === undefined) return;
        if (this.type === 'checkbox') this.checked = !!values[this.name]; else $(this).val(values[this.name]);
    });
}
function today() {
    var d = new Date(), p = function (n) { return (n < 10 ? '0' : '') + n; };
    return d.getFullYear() + '.' + p(d.getMonth() + 1) + '.' + p(d.getDate());
}
function navigateToHref(page) { location.href = '/' + page + '/'; }
function office() { post(officeRoute, {}, function (r) { $('#office').text(r.Text); }); }
function logout() { $.get('/logout/').always(function () { location.href = '/'; }); }
// Keys page: GetFobs lists; AddFob/EditFob read id, name, uid (decimal), fastRelease, accessControl,
// hours, audit, intExt, position, permission, owner by position; DeleteFob reads id; GetFobHours reads
// id, position (ValnerioId). A fob keeps fastRelease in ZoneId, intExt in AuthMode.
var officeRoute = '/ToggleOfficeModeFobs';
function load() {
    post('/GetFobs', {}, function (r) {
        table('list', parse(r.data.data), { '<#>web_edit<#>': edit, '<#>web_delete<#>': del });
        $('#rules').text(parse(r.data.rulesProgrammed).join(', '));
        $('#office').text(r.data.officeMode);
    });
}
function positions(list) {
    $('#positions').empty();
    parse(list).forEach(function (p) { $('#positions').append($('<option>').val(p)); });
}
function newFob() {
    post('/GetKeyFobNewID', {}, function (r) {
        $('#fob')[0].reset();
        fill('#fob', { id: r.max });
        positions(r.newFobIdsSerialized);
    });
}
function edit(f) {
    fill('#fob', { id: f.ID, name: f.Name, uid: parseInt(f.FobValue, 16), fastRelease: f.ZoneId === 1, audit: f.Accompaniment,
        intExt: f.AuthMode === 2 ? 2 : 0, permission: f.Comment, owner: f.Group });
    post('/GetFobHours', { id: f.ID, position: f.ValnerioId }, function (r) {
        fill('#fob', { hours: r.data.length ? r.data[0] : '', accessControl: r.data.length > 0, position: r.owner_id });
        positions(r.fobIdsJSON);
    });
}
function save(route) { post(route, fields('#fob'), function (r) { show(r); load(); }); }
function del(f) { post('/DeleteFob', { id: f.ID }, function (r) { show(r); load(); }); }
$(load);
